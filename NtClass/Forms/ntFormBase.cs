/*
 * Base form that can turn Enter into a move to the next field and can save and restore per-user
 * screen preferences. ntLoadPreferences creates a PreferenciasTela subclass and fills its
 * key/value table from a file named after the form's runtime type. It then copies matching entries
 * into the subclass's public fields and lets the subclass restore the form bounds and any grids.
 * ntSavePreferences runs the reverse: the subclass stores bounds and grids, the fields are written
 * back as text, and the whole table is rewritten as one key=value per line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace NtClass.Forms
{
    /// <summary>Form base dos sistemas: modo de edição, Enter passando ao próximo campo e preferências da tela.</summary>
    public class ntFormBase : Form
    {
        /// <summary>As teclas passam primeiro pelo form: os KeyDown das telas (Enter, Esc, F11) valem sobre qualquer controle.</summary>
        public ntFormBase()
        {
            KeyPreview = true;
        }

        public bool EditMode { get; set; }

        public bool SempreEditando { get; set; }

        /// <summary>
        /// Off by default. When set, ProcessDialogKey turns a plain Enter into a move to the next
        /// control.
        /// </summary>
        public bool EnterProximoCampo { get; set; }

        /// <summary>
        /// Buttons keep Enter so it still clicks them, and multiline text boxes keep it for new
        /// lines. Only the bare Enter key matches, so Shift+Enter or Ctrl+Enter fall through to the
        /// base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (EnterProximoCampo && keyData == Keys.Enter && !(ActiveControl is ButtonBase)
                && !(ActiveControl is TextBoxBase && ((TextBoxBase)ActiveControl).Multiline))
            {
                // Moves forward through tab-stop controls, including nested ones, and wraps from
                // the last control back to the first.
                SelectNextControl(ActiveControl, true, true, true, true);
                // Returning true marks the key as handled, so the form's AcceptButton does not
                // also fire.
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>Preferências de uma tela: os campos públicos da subclasse, a posição do form e as colunas das grades.</summary>
        public abstract class PreferenciasTela
        {
            /// <summary>
            /// Set by ntLoadPreferences before any restore. Because it is declared in this class,
            /// the field reflection in load and save skips it.
            /// </summary>
            public ntFormBase frm;
            /// <summary>
            /// Keys are "Form", "Grid.&lt;grid&gt;.&lt;column&gt;" and "Campo.&lt;field&gt;".
            /// Entries loaded from the file but never touched are written back unchanged.
            /// </summary>
            internal Dictionary<string, string> valores = new Dictionary<string, string>();

            public virtual void RecuperarPreferencias()
            {
                RecuperarForm();
            }

            public virtual void SalvarPreferencias()
            {
                SalvarForm();
            }

            /// <summary>
            /// The stored value is "left;top;width;height", for example "100;50;800;600". Manual
            /// start position keeps the form from being repositioned when shown. A value that is
            /// not four integers throws.
            /// </summary>
            protected void RecuperarForm()
            {
                string v;
                if (valores.TryGetValue("Form", out v))
                {
                    int[] r = Array.ConvertAll(v.Split(';'), int.Parse);
                    frm.StartPosition = FormStartPosition.Manual;
                    frm.SetBounds(r[0], r[1], r[2], r[3]);
                }
            }

            protected void SalvarForm()
            {
                // Only a normal window is recorded. When the form is maximized or minimized, the
                // previously stored bounds stay in the table.
                if (frm.WindowState == FormWindowState.Normal)
                    valores["Form"] = frm.Left + ";" + frm.Top + ";" + frm.Width + ";" + frm.Height;
            }

            protected void RecuperarGrid(DataGridView grid)
            {
                foreach (DataGridViewColumn coluna in grid.Columns)
                {
                    string v;
                    if (!valores.TryGetValue("Grid." + grid.Name + "." + coluna.Name, out v))
                        continue;
                    // The value is "width;displayIndex". The index is applied only when it is
                    // below the column count. Columns with no entry keep their current layout.
                    int[] c = Array.ConvertAll(v.Split(';'), int.Parse);
                    coluna.Width = c[0];
                    if (c[1] < grid.Columns.Count)
                        coluna.DisplayIndex = c[1];
                }
            }

            protected void SalvarGrid(DataGridView grid)
            {
                foreach (DataGridViewColumn coluna in grid.Columns)
                    valores["Grid." + grid.Name + "." + coluna.Name] = coluna.Width + ";" + coluna.DisplayIndex;
            }
        }

        private string ArquivoPreferencias()
        {
            // GetType() returns the concrete form, so each subclass gets its own file under the
            // user's application data folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NtClass", GetType().FullName + ".pref");
        }

        protected void ntLoadPreferences<T>(out T preferencias) where T : PreferenciasTela, new()
        {
            preferencias = new T();
            preferencias.frm = this;
            string arquivo = ArquivoPreferencias();
            // With no file, the new object keeps its defaults and RecuperarPreferencias is not
            // called, so the form keeps its designer position.
            if (!File.Exists(arquivo))
                return;
            foreach (string linha in File.ReadAllLines(arquivo))
            {
                // Splitting at the first '=' lets values contain '='. Lines with no '=' or
                // starting with one are skipped, and a repeated key keeps its last value.
                int igual = linha.IndexOf('=');
                if (igual > 0)
                    preferencias.valores[linha.Substring(0, igual)] = linha.Substring(igual + 1);
            }
            foreach (FieldInfo campo in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                string v;
                // Fields declared in intermediate subclasses are included too. Conversion uses the
                // invariant culture, matching what ntSavePreferences writes, so 1.5 round-trips as
                // "1.5".
                if (campo.DeclaringType != typeof(PreferenciasTela) && preferencias.valores.TryGetValue("Campo." + campo.Name, out v))
                    campo.SetValue(preferencias, Convert.ChangeType(v, campo.FieldType, CultureInfo.InvariantCulture));
            }
            preferencias.RecuperarPreferencias();
        }

        protected void ntSavePreferences(PreferenciasTela preferencias)
        {
            if (preferencias == null)
                return;
            // Runs first so the form and grid keys are already in the table when it is written.
            preferencias.SalvarPreferencias();
            foreach (FieldInfo campo in preferencias.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (campo.DeclaringType != typeof(PreferenciasTela))
                    preferencias.valores["Campo." + campo.Name] = Convert.ToString(campo.GetValue(preferencias), CultureInfo.InvariantCulture);
            }
            string arquivo = ArquivoPreferencias();
            Directory.CreateDirectory(Path.GetDirectoryName(arquivo));
            List<string> linhas = new List<string>();
            foreach (var par in preferencias.valores)
                linhas.Add(par.Key + "=" + par.Value);
            File.WriteAllLines(arquivo, linhas);
        }
    }
}
