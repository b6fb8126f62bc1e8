/*
 * Carries the server's answer about a document: its id, whether it is now closed, and two package
 * counts that default to 0. All values are set once in the constructor and are read-only outside
 * it.
 */
namespace LorsaLin
{
    using DalraRel;

    /// <summary>
    /// Response from remote server after BLL and DLL execution
    /// </summary>
    public class DocEndRet
    {
        public int IDDocumento { get; private set; }
        public bool DocClosed { get; private set; }
        public int NColliD { get; private set; }
        public int NColliND { get; private set; }
        public DocEndRet(int idDocumento, bool docClosed, int nColliD = 0, int nColliND = 0)
        {
            this.IDDocumento = idDocumento;
            this.DocClosed = docClosed;
            this.NColliD = nColliD;
            this.NColliND = nColliND;
        }
    }
}
