/*
 * Empty view model with no members that the presenter only constructs.
 */
namespace LorsaLin
{
    public class ArrDepViewModel
    {
        public ArrDepViewModel()
        {
        }
    }
}
