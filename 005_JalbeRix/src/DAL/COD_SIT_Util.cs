/*
 * Maps situation codes to Portuguese status texts and classifies them. The enum overload casts to
 * int and delegates, so both share one switch, and any code not listed yields an empty string.
 * IsDenegado accepts exactly the four codes that Descricao labels "Uso denegado" (110, 205, 301,
 * 303), and IsDuplicidade accepts the two labelled as duplicate rejection (204, 539), so text and
 * checks match only while edited together.
 */
namespace JalbeRix.DAL {
    public static class COD_SIT_Util {
        public static string Descricao(COD_SIT cod_sit) {
            return Descricao((int)cod_sit);
        }

        public static string Descricao(int cod_sit) {
            switch (cod_sit) {
                case -101: return "Não foi possível enviar dados para a Sefaz";
                case -100: return "Contingência Off-Line";
                case -1: return "Controle Interno";
                case 0: return "Em digitação";
                case 100: return "Autorizado o uso da NF-e";
                case 101: return "Documento cancelado";
                case 102: return "Numeração inutilizada";
                case 110:
                case 301:
                case 303:
                case 205: return  "Uso denegado";
                case 135:
                    return "Evento registrado - Documento cancelado";
                case 151:
                    return "Cancelamento fora do prazo";
                case 204:
                case 539:
                    return "Rejeição: Duplicidade";
            }
            return "";
        }

        public static bool IsDenegado(int cod_sit) {
            return cod_sit == 110 ||
                cod_sit == 205 ||
                cod_sit == 301 ||
                cod_sit == 303;
        }

        public static bool IsDuplicidade(int cod_sit) {
            return cod_sit == 539 || cod_sit == 204;
        }
    }
}
