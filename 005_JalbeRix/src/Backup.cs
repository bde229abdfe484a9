/*
 * Runs periodic SQL Server backups of the configured database and records where each one went.
 * BackupAutomatico reads its settings from stored ParametroSQL values and checks whether
 * AutomaticoDias have passed since UltimoBkpData. When a backup is due it calls GerarCopia to
 * write a .BAK into DiretorioPublico, tries to move the file into DiretorioBkpAuto, saves a tagged
 * summary in UltimoBkpArquivo, stamps today's date and prunes old copies. GerarCopia can also be
 * called on its own with any target path.
 */
using JalbeRix.ParametrosSQL;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using NtClass;

namespace JalbeRix
{
    public static class BackupSQL
    {
        /// <summary>
        /// Days between automatic backups, 3 by default; a value of 0 or less turns them off.
        /// </summary>
        public static ParametroSQL_int AutomaticoDias = new ParametroSQL_int("Backup.AutomaticoDias", true, 3);
        /// <summary>
        /// Age in days after which a backup outside the ten newest may be deleted; 120 by default.
        /// </summary>
        public static ParametroSQL_int ManterBkpDias = new ParametroSQL_int("Backup.ManterBkpDias", true, 120);
        public static ParametroSQL_string UltimoBkpArquivo = new ParametroSQL_string("Backup.UltimoBkpArquivo", false);
        /// <summary>
        /// Starts at the year-2000 default, so a fresh setup finds a backup due at once; only this
        /// parameter sets cache to false.
        /// </summary>
        public static ParametroSQL_date UltimoBkpData = new ParametroSQL_date("Backup.UltimoBkpData", false, new DateTime(2000, 1, 1)) { cache = false };

        private static ParametroSQL_string diretorioPublico;

        public static ParametroSQL_string DiretorioPublico
        {
            get
            {
                // Built on first access. The default is a Backup folder beside the application
                // folder: a base of C:\App\Bin\ gives C:\App\Backup\.
                if (diretorioPublico == null)
                {
                    var raiz = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\"));
                    var dir = Path.Combine(raiz, @"Backup\");
                    diretorioPublico = new ParametroSQL_string("Backup.DiretorioPublico", true, dir);
                }

                return diretorioPublico;
            }
        }

        private static ParametroSQL_string diretorioBkpAuto;

        public static ParametroSQL_string DiretorioBkpAuto
        {
            get
            {
                // Same default folder as DiretorioPublico, stored under its own parameter name.
                if (diretorioBkpAuto == null)
                {
                    var raiz = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\"));
                    var dir = Path.Combine(raiz, @"Backup\");
                    diretorioBkpAuto = new ParametroSQL_string("Backup.DiretorioBkpAuto", true, dir);
                }

                return diretorioBkpAuto;
            }
        }

        public static void BackupAutomatico()
        {
            if (!(AutomaticoDias.Valor > 0 && !string.IsNullOrWhiteSpace(DiretorioPublico.Valor))) return;
            if (string.IsNullOrWhiteSpace(DiretorioBkpAuto.Valor)) return;

            // A backup is due when the last date plus AutomaticoDias is not after today. With the
            // last backup on day 1 and a 3-day gap, a call on day 3 returns early and a call on
            // day 4 runs.
            if (UltimoBkpData.Valor.AddDays(AutomaticoDias.Valor).Ticks > DateTime.Now.Date.Ticks) return;

            var raiz = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\"));
            var dir = Path.Combine(raiz, @"Backup\");
            // Makes sure the default Backup folder exists, even when the configured folders point
            // somewhere else.
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            // The name is the trimmed database name plus a yyyyMMddHHmmss stamp, so runs on the
            // same day still get distinct files.
            var fileName = JetLojaSQL.Parconex.BaseDados.Trim() + DateTime.Now.ToString("yyyyMMddHHmmss") + ".BAK";

            var fileNameBAK = Path.Combine(DiretorioPublico.Valor, fileName);

            // On failure nothing is recorded and UltimoBkpData stays as it was, so the next call
            // tries again.
            if (!GerarCopia(fileNameBAK)) return;

            // The summary is a string of concatenated tag-like pieces with no single root element.
            string s = "<ArquivoPublico>" + fileNameBAK + "</ArquivoPublico>";
            s += "<DadosMaquina>" + Environment.MachineName + " # " + Environment.UserName + "</DadosMaquina>";
            s += "<DataHora>" + DateTime.Now.ToString("yyyyMMddHHmmss") + "</DataHora>";

            if (Directory.Exists(DiretorioBkpAuto.Valor))
            {
                string dst = Path.Combine(DiretorioBkpAuto.Valor, fileName);
                try
                {
                    // A failed move is ignored: the file stays in DiretorioPublico and the summary
                    // carries no ArquivoLocal part.
                    File.Move(fileNameBAK, dst);
                    s = "<ArquivoLocal>" + dst + "</ArquivoLocal>" + s;
                }
                catch (Exception)
                {

                }
            }

            UltimoBkpArquivo.Valor = s;
            // Stores the date without the time, to match the day-level comparison above.
            UltimoBkpData.Valor = DateTime.Now.Date;

            try
            {
                if (Directory.Exists(DiretorioBkpAuto.Valor))
                {
                    var d = new DirectoryInfo(DiretorioBkpAuto.Valor);
                    // Sorted newest first so the loop can skip the ten most recent files.
                    var l = d.GetFiles("*.BAK").OrderByDescending(o => o.LastWriteTime).ToList();

                    // The ten newest files are kept whatever their age. Older ones are deleted
                    // only when written more than ManterBkpDias before today: with 120 days, a
                    // file from 121 days ago goes and one from 100 days ago stays.
                    for (int i = 10; i < l.Count; i++)
                    {
                        var f = l[i];
                        if (f.LastWriteTime.Date.AddDays(ManterBkpDias.Valor).Ticks < DateTime.Now.Date.Ticks)
                        {
                            File.Delete(f.FullName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A pruning error is logged but leaves the backup record already saved in place.
                Login.Log(ex.ToString(), "BackupAutomatico Manter n dias");
            }
        }

        /// <summary>
        /// Returns true when the BACKUP statement completes and false after logging any exception,
        /// so the caller only needs to check the result.
        /// </summary>
        public static bool GerarCopia(string fileNameBAK)
        {
            ntClass.Forms.WaitWindow.NoWait("Gerando backup do SQL Server", 5);

            SqlConnection cn = null;
            SqlCommand cmd = null;

            try
            {
                cn = new SqlConnection(JetLojaSQL.AdoStringConnection());
                cn.Open();

                // The database name and target path are passed as parameters. SQL Server resolves
                // the path on its own machine, so the folder must be reachable from the server.
                cmd = new SqlCommand(" BACKUP DATABASE @baseDados " +
                                     " TO DISK = @arquivo ", cn);
                cmd.Parameters.AddWithValue("@baseDados", JetLojaSQL.Parconex.BaseDados);
                cmd.Parameters.AddWithValue("@arquivo", fileNameBAK);

                cmd.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                Login.Log(ex.ToString(), "BackupSQL.GerarCopia");
                return false;
            }
            finally
            {
                // Disposed in finally, so the command and connection are released on both success
                // and failure.
                if (cmd != null) cmd.Dispose();
                if (cn != null) cn.Dispose();
            }
        }
    }
}
