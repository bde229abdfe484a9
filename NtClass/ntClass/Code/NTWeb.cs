using System;
using System.Configuration;
using System.Net;

namespace ntClass.Code
{
    public static class NTWeb
    {
        /// <summary>Baixa a url para o arquivo; false (e o erro no log) se falhar.</summary>
        public static bool downloadFile(string url, string arquivo)
        {
            try
            {
                using (WebClient cliente = new WebClient())
                    cliente.DownloadFile(url, arquivo);
                return true;
            }
            catch (Exception ex)
            {
                NtClass.Login.Log(url + ": " + ex.Message, "NTWeb.downloadFile");
                return false;
            }
        }

        /// <summary>Endereço (host[:porta]) do servidor do fabricante: a configuração "ServidorNT" do programa.</summary>
        public static string getUrlServidorNT()
        {
            return ConfigurationManager.AppSettings["ServidorNT"] ?? "fabricante.example";
        }
    }
}
