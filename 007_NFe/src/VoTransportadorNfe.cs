/*
 * Describes the carrier of an invoice. Every property is an optional element under parent X03,
 * with length bounds declared on its attribute and stored here without checks. CNPJ and CPF are
 * separate properties that the attribute types as CNPJ and CPF, so the caller sets whichever one
 * applies. All values start null.
 */
using System.Data.SqlClient;
namespace Nfe
{
    public class VoTransportadorNfe
    {
        string mCnpjTransportador;
        string mCpfTransportador;
        string mRazaoSocialOuNome;
        string mInscricaoEstadualTransportador;
        string mEnderecoCompleto;
        string mNomeMunicipio;
        string mSiglaUf;

        /// <summary>
        /// Exactly 14 characters. Fourteen bare digits fit, while the usual punctuated form with
        /// dots, slash and hyphen is 18 characters and falls outside the bound.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.CNPJ,
            Nome = "CNPJ",
            Id = "X04",
            IdPai = "X03",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 14,
            ComprimentoMaximo = 14)]
        public string CnpjTransportador
        {
            get { return mCnpjTransportador; }

            set { mCnpjTransportador = value; }
        }

        /// <summary>
        /// Exactly 11 characters. The bare digits fit, while the punctuated form with dots and
        /// hyphen is 14 characters and does not.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
           TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
           TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.CPF,
           Nome = "CPF",
           Id = "X05",
           IdPai = "X03",
           MinimoOcorrencias = 0,
           MaximoOcorrencias = 1,
           ComprimentoMinimo = 11,
           ComprimentoMaximo = 11)]
        public string CpfTransportador
        {
            get { return mCpfTransportador; }

            set { mCpfTransportador = value; }
        }

        /// <summary>
        /// Name or company name, bounded from 2 to 60 characters. The setter neither trims nor
        /// truncates longer text.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "xNome",
            Id = "X06",
            IdPai = "X03",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 60)]
        public string RazaoSocialOuNome
        {
            get { return mRazaoSocialOuNome; }

            set { mRazaoSocialOuNome = value; }
        }

        /// <summary>
        /// State registration, bounded from 2 to 14 characters.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "IE",
            Id = "X07",
            IdPai = "X03",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 14)]
        public string InscricaoEstadualTransportador
        {
            get { return mInscricaoEstadualTransportador; }

            set { mInscricaoEstadualTransportador = value; }
        }

        /// <summary>
        /// Full address, bounded from 1 to 60 characters. The municipality name below has the same
        /// bounds.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "xEnder",
            Id = "X08",
            IdPai = "X03",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 60)]
        public string EnderecoCompleto
        {
            get { return mEnderecoCompleto; }

            set { mEnderecoCompleto = value; }
        }

        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "xMun",
            Id = "X09",
            IdPai = "X03",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 1,
            ComprimentoMaximo = 60)]
        public string NomeMunicipio
        {
            get { return mNomeMunicipio; }

            set { mNomeMunicipio = value; }
        }

        /// <summary>
        /// Exactly two characters, matching a state abbreviation.
        /// </summary>
        [LorviRex.Fiscal.Serializacao.InformacaoFiscal(
            TipoElemento = LorviRex.Fiscal.Serializacao.TipoElementoXml.E,
            TipoPropriedade = LorviRex.Fiscal.Serializacao.TipoPropriedadeXml.texto,
            Nome = "UF",
            Id = "X10",
            IdPai = "X03",
            MinimoOcorrencias = 0,
            MaximoOcorrencias = 1,
            ComprimentoMinimo = 2,
            ComprimentoMaximo = 2)]
        public string SiglaUf
        {
            get { return mSiglaUf; }

            set { mSiglaUf = value; }
        }
    }
}
