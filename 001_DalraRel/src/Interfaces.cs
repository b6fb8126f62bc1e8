namespace DalraRel
{
}
