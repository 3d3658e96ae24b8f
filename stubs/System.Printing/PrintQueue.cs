// Stand-in do System.Printing do Windows (que o Mono não tem): a fila de impressão vem do CUPS (lpstat).
namespace System.Printing
{
    public class PrintServer
    {
        public PrintQueue GetPrintQueue(string printQueueName)
        {
            return new PrintQueue(Cups.Lpstat("-l -p " + printQueueName));
        }
    }

    public class LocalPrintServer : PrintServer
    {
    }

    public class PrintQueue
    {
        private readonly string estado;

        /// <summary>
        /// Read once; unlike System.Printing, there is no Refresh.
        /// </summary>
        internal PrintQueue(string lpstat)
        {
            estado = lpstat;
        }

        public bool IsOffline { get { return estado.Contains(" disabled since"); } }
        public bool IsBusy { get { return estado.Contains(" now printing "); } }
        public bool IsOutOfPaper { get { return estado.Contains("media-empty"); } }
        public bool IsInError { get { return estado.Contains("-error"); } }
    }
}
