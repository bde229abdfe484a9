using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NtClass
{
    /// <summary>
    /// Proteção (licença) dos sistemas do fabricante.
    /// As licenças são os arquivos .NTX do fabricante na pasta Comum; esta biblioteca não tem a chave do fabricante,
    /// portanto nenhum arquivo é aceito como licença válida e os programas param na verificação.
    /// </summary>
    public static class ProtNt
    {
        public class DadosSistema
        {
            public int CodigoSistema;
            public int[] SistemasValidos;
            public string NomeSistema;
            public string Versao;
            public string Release;
        }

        public class DadosProtecao
        {
            public string NumeroHD;
            public string CodigoSistema;
            public TipoLicenca Tipo;
            public EstadoLicenca Estagio;
            public int Execucoes;
            public DateTime DtLimite;
        }

        // o valor 0 de cada enum é "sem licença"
        public enum TipoLicenca { AvalMensal = 1, Plena = 2 }
        public enum EstadoLicenca { Ativada = 1, Plena = 2 }

        public static DadosSistema dadosSistema = new DadosSistema();
        public static DadosProtecao dadosProtecao = new DadosProtecao { NumeroHD = LerNumeroHD() };
        public static string diretorioDats = @"..\Comum\";
        public static string DiretorioLogs = @"..\Log\";

        /// <summary>Lê as licenças (.NTX) da pasta e preenche dadosProtecao.</summary>
        public static List<DadosProtecao> CarregarNTX(string diretorio)
        {
            List<DadosProtecao> licencas = new List<DadosProtecao>();
            dadosProtecao = new DadosProtecao { NumeroHD = LerNumeroHD(), CodigoSistema = dadosSistema?.CodigoSistema.ToString() };
            if (Directory.Exists(diretorio))
            {
                foreach (string arquivo in Directory.GetFiles(diretorio))
                {
                    if (Path.GetExtension(arquivo).ToUpper() == ".NTX")
                        Login.Log("Licença sem assinatura válida do fabricante: " + arquivo, "ProtNt");
                }
            }
            return licencas;
        }

        /// <summary>Verifica a licença do sistema; sem licença válida avisa e retorna false.</summary>
        public static bool Inic(DadosSistema dados, string diretorio)
        {
            dadosSistema = dados;
            diretorioDats = diretorio;
            CarregarNTX(diretorio);
            if (LicencaValida(dadosProtecao))
                return true;

            string mensagem = "Licença não encontrada para " + dados.NomeSistema + " nesta máquina (" + dadosProtecao.NumeroHD + ").";
            Login.Log(mensagem, "ProtNt");
            Console.Error.WriteLine(mensagem);
            try
            {
                ntClass.Forms.Message_Box.Aviso(mensagem, "Licença", 5000);
            }
            catch (Exception) { }
            return false;
        }

        private static bool LicencaValida(DadosProtecao dp)
        {
            if (dp.Tipo == TipoLicenca.Plena)
                return true;
            if (dp.Tipo != TipoLicenca.AvalMensal)
                return false;
            return dp.Estagio == EstadoLicenca.Plena
                || (dp.Estagio == EstadoLicenca.Ativada && dp.Execucoes > 0 && dp.DtLimite >= DateTime.Today);
        }

        /// <summary>Decodifica um texto do servidor do fabricante (base64).</summary>
        public static string CodeDecript(byte[] conteudo)
        {
            string texto = Encoding.Default.GetString(conteudo).Trim();
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(texto));
            }
            catch (FormatException)
            {
                return texto;
            }
        }

        private static string LerNumeroHD()
        {
            try
            {
                if (File.Exists("/etc/machine-id"))
                    return File.ReadAllText("/etc/machine-id").Trim().Substring(0, 8).ToUpper();
            }
            catch (Exception) { }
            return ((uint)Environment.MachineName.ToUpper().GetHashCode()).ToString("X8");
        }
    }
}
