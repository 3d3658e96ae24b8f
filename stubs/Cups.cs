// Parte dos stand-ins de System.Printing e System.Management: pergunta ao CUPS pelo lpstat.
using System.Diagnostics;

namespace System.Printing
{
    internal static class Cups
    {
        public static string Lpstat(string argumentos)
        {
            var inicio = new ProcessStartInfo("lpstat", argumentos) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            inicio.EnvironmentVariables["LC_ALL"] = "C";
            using (var processo = Process.Start(inicio))
            {
                string saida = processo.StandardOutput.ReadToEnd();
                string erro = processo.StandardError.ReadToEnd();
                processo.WaitForExit();
                if (processo.ExitCode != 0)
                    throw new InvalidOperationException("lpstat " + argumentos + ": " + erro.Trim());
                return saida;
            }
        }
    }
}
