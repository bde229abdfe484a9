/*
 * Holds the shared Khan settings for company code, mode and SQL Server connection pieces. Each
 * property builds its ParametroSQL_string on first access and keeps it in a static field, so that
 * object and its one-minute read cache last for the process. A setter lets a caller replace the
 * object. None of these settings is tied to a machine, and only Khan_Modo has a default, so the
 * others read as empty until a row exists.
 */
namespace JalbeRix.ParametrosSQL
{
    public class Khan
    {
        private static ParametroSQL_string khan_CodEmpresa;
        /// <summary>
        /// The null check defers building the parameter until first use. Assigning null through the
        /// setter makes the next get build a fresh object with an empty cache, which then queries
        /// the database again.
        /// </summary>
        public static ParametroSQL_string Khan_CodEmpresa
        {
            get
            {
                if (khan_CodEmpresa == null)
                    khan_CodEmpresa = new ParametroSQL_string("KHAN.CodEmpresa", false);
                return khan_CodEmpresa; }
            set { khan_CodEmpresa = value; }
        }


        private static ParametroSQL_string khan_Modo;
        public static ParametroSQL_string Khan_Modo
        {
            get
            {
                if (khan_Modo == null)
                    khan_Modo = new ParametroSQL_string("KHAN.Modo", false, "Importa Orçamento");

                return khan_Modo;
            }
            set { khan_Modo = value; }
        }

        private static ParametroSQL_string khan_SQL_Server;
        public static ParametroSQL_string Khan_SQL_Server
        {
            get
            {
                if (khan_SQL_Server == null)
                    khan_SQL_Server = new ParametroSQL_string("KHAN.SqlServer", false);
                return khan_SQL_Server;
            }
            set { khan_SQL_Server = value; }
        }

        private static ParametroSQL_string khan_SQL_DataBase;
        public static ParametroSQL_string Khan_SQL_DataBase
        {
            get {
                if (khan_SQL_DataBase == null)
                    khan_SQL_DataBase = new ParametroSQL_string("KHAN.SqlDataBase", false);
                return khan_SQL_DataBase; }
            set { khan_SQL_DataBase = value; }
        }

        private static ParametroSQL_string khan_SQL_Porta;
        /// <summary>
        /// The port is kept as a string parameter, so callers receive unparsed text and must
        /// convert it themselves.
        /// </summary>
        public static ParametroSQL_string Khan_SQL_Porta
        {
            get {
                if (khan_SQL_Porta == null)
                    khan_SQL_Porta = new ParametroSQL_string("KHAN.SqlPorta", false);
                return khan_SQL_Porta; }
            set { khan_SQL_Porta = value; }
        }

        private static ParametroSQL_string khan_SQL_User;
        public static ParametroSQL_string Khan_SQL_User
        {
            get {
                if (khan_SQL_User == null)
                    khan_SQL_User = new ParametroSQL_string("KHAN.SqlUser", false);
                return khan_SQL_User; }
            set { khan_SQL_User = value; }
        }

        private static ParametroSQL_string khan_SQL_Pass;
        /// <summary>
        /// Follows the same lazy pattern as the other properties; the value is read as plain text
        /// from the shared KHAN.SqlPass row.
        /// </summary>
        public static ParametroSQL_string Khan_SQL_Pass
        {
            get {
                if (khan_SQL_Pass == null)
                    khan_SQL_Pass = new ParametroSQL_string("KHAN.SqlPass", false);
                return khan_SQL_Pass; }
            set { khan_SQL_Pass = value; }
        }
    }
}
