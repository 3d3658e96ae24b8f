/*
 * Holds one ticket parsed from an ampersand-separated, URL-encoded body in which position, not
 * key, decides the field. For example, "s=A12&l=Guiche%201&d=x&h=1" gives Senha "A12", Local
 * "Guiche 1" and Horizontal "1".
 */
using System;
using System.Net;

namespace LANTEVAN.ImpressorSenhas
{
    public class ObjSenha
    {
        public string Senha { get; set; }
        public string Local { get; set; }
        public string Data { get; set; }
        public string Horizontal { get; set; }
        internal void LoadFromString(string text)
        {
            const string SEPARATOR = "&";
            var aux = text.Split(new[] { SEPARATOR }, StringSplitOptions.None);


            // With fewer than three fields every property stays null.
            if (aux.Length > 2)
            {
                this.Senha = ClearStringPosted(aux[0]);
                this.Local = ClearStringPosted(aux[1]);
                this.Data = ClearStringPosted(aux[2]);
                this.Horizontal = aux.Length > 3 ? ClearStringPosted(aux[3]) : null;
            }
        }

        private string ClearStringPosted(string s)
        {
            try
            {
                // When there is no '=', IndexOf returns -1 and the whole field is kept.
                s = s.Substring(s.IndexOf('=') + 1);
                s = WebUtility.UrlDecode(s);
            }
            catch (Exception)
            {
                s = string.Empty;
            }

            return s;
        }
    }
}
