/*
 * Declares the PosControle settings. EndPoint and SubscriptionKey are shared rows with built-in
 * defaults, while UserName, Password and NumSerialPOS are stored per machine by
 * ProtNt.dadosProtecao.NumeroHD and start empty.
 */
namespace JalbeRix.ParametrosSQL
{
    public class PosControle
    {
        public static ParametroSQL_string EndPoint = new ParametroSQL_string("PosControle.EndPoint", false, "https://api.poscontrole.com.br");
        public static ParametroSQL_string SubscriptionKey = new ParametroSQL_string("PosControle.SubscriptionKey",false, "SUBSCRIPTION_KEY_PLACEHOLDER");

        public static ParametroSQL_string UserName = new ParametroSQL_string("PosControle.UserName", true, "");
        public static ParametroSQL_string Password = new ParametroSQL_string("PosControle.Password", true, "");
        public static ParametroSQL_string NumSerialPOS = new ParametroSQL_string("PosControle.NumSerialPOS", true, "");

    }
}
