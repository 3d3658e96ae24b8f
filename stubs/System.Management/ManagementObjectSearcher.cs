// Stand-in do WMI do Windows (o System.Management do Mono não o tem): responde à consulta
// "SELECT * FROM Win32_PrintJob WHERE Name like '%impressora%'" com a fila do CUPS (lpstat -o).
using System.Collections;
using System.Collections.Generic;
using System.Printing;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string consulta;

        public ManagementObjectSearcher(string queryString)
        {
            consulta = queryString;
        }

        public ManagementObjectCollection Get()
        {
            // Only this one Win32_PrintJob query is accepted; any other throws
            // NotSupportedException, unlike WMI, which runs any valid WQL.
            Match filtro = Regex.Match(consulta, @"^SELECT \* FROM Win32_PrintJob WHERE Name like '%(.*)%'$", RegexOptions.IgnoreCase);
            if (!filtro.Success)
                throw new NotSupportedException(consulta);
            string nome = Regex.Replace(filtro.Groups[1].Value, @"\\(.)", "$1");

            var trabalhos = new ManagementObjectCollection();
            foreach (string linha in Cups.Lpstat("-o").Split('\n'))
            {
                int fim = linha.IndexOf(' ');
                int hifen = fim > 0 ? linha.LastIndexOf('-', fim) : -1;
                if (hifen <= 0)
                    continue;
                string impressora = linha.Substring(0, hifen);
                string nomeTrabalho = impressora + ", " + linha.Substring(hifen + 1, fim - hifen - 1);
                if (nomeTrabalho.IndexOf(nome, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                bool desativada = Cups.Lpstat("-p " + impressora).Contains(" disabled since");
                // Status is only OK or Error, taken from whether the printer is disabled, unlike
                // WMI, which reports the job's own status.
                trabalhos.Add(new ManagementBaseObject(new PropertyData("Name", nomeTrabalho), new PropertyData("Status", desativada ? "Error" : "OK")));
            }
            return trabalhos;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : List<ManagementBaseObject>
    {
    }

    public class ManagementBaseObject
    {
        public ManagementBaseObject(params PropertyData[] properties)
        {
            Properties = properties;
        }

        public IEnumerable Properties { get; private set; }
    }

    public class PropertyData
    {
        public PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }
}
