/*
 * Right-aligned TextBox for decimal values in the current culture. Key presses are limited to
 * digits, control keys, one decimal separator and, when allowed, '-'. The text colour follows the
 * sign on every change, and leaving the field reformats the value with QuantidadeCasasDecimais
 * places. getValor parses the text and returns 0 when it cannot. The MaskedTextProvider property
 * builds a new provider on each read, with the absolute value placed in the mask.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ntClass.Controls;

namespace NtClass.Controls
{
    /// <summary>Campo numérico com casas decimais, cores de valor negativo/positivo e máscara de exibição.</summary>
    public class ntTextNumber : TextBox
    {
        public delegate void NtKeyDownHandler(object sender, ntKeyDownEvent e);

        public event NtKeyDownHandler NtKeyDown;

        public ntTextNumber()
        {
            TextAlign = HorizontalAlignment.Right;
        }

        public string TextAnterior { get; set; }

        public int QuantidadeCasasDecimais { get; set; } = 2;

        public bool HabilitarValorNegativo { get; set; }

        public Color ColorOnFocus { get; set; } = Color.Empty;

        public Color CorFonteNegativo { get; set; } = Color.Red;

        public Color CorFontePositivo { get; set; } = Color.Black;

        /// <summary>Máscara no formato do MaskedTextBox ("999999999.99").</summary>
        public string Mask { get; set; } = "";

        public char PromptChar { get; set; } = ' ';

        public InsertKeyMode InsertKeyMode { get; set; }

        /// <summary>O valor do campo posto na máscara, alinhado à vírgula decimal.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MaskedTextProvider MaskedTextProvider
        {
            get
            {
                // Example with the default mask and value -12.5: the mask gives nine integer
                // places and two decimals. The text becomes seven spaces, "12", the culture
                // separator and "50", and the sign is dropped.
                string mascara = string.IsNullOrEmpty(Mask) ? "999999999.99" : Mask;
                MaskedTextProvider provider = new MaskedTextProvider(mascara, CultureInfo.CurrentCulture, true, PromptChar, '\0', false);
                int ponto = mascara.IndexOf('.');
                int inteiros = ponto < 0 ? mascara.Length : ponto;
                int decimais = ponto < 0 ? 0 : mascara.Length - ponto - 1;
                string valor = Math.Abs(getValor()).ToString("F" + decimais, CultureInfo.InvariantCulture);
                // The invariant culture guarantees '.' here, so the split works in any current
                // culture. With zero decimals only the integer part is used.
                string[] partes = valor.Split('.');
                string texto = partes[0].PadLeft(inteiros, ' ');
                if (decimais > 0)
                    texto += CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + partes[1];
                provider.Set(texto);
                return provider;
            }
        }

        public decimal getValor()
        {
            decimal valor;
            // NumberStyles.Number accepts a sign, thousands separators and the culture's decimal
            // separator. Empty or invalid text reads as 0.
            if (decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out valor))
                return valor;
            return 0;
        }

        protected override void OnEnter(EventArgs e)
        {
            // Keeps the text as it was when the field got focus.
            TextAnterior = Text;
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Example with 2 places in a culture that uses ',': "1234,5" becomes "1234,50" and
            // "abc" becomes "0,00". Setting Text here also raises TextChanged, so the colour is
            // refreshed.
            Text = getValor().ToString("F" + QuantidadeCasasDecimais, CultureInfo.CurrentCulture);
            base.OnLeave(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            ForeColor = getValor() < 0 ? CorFonteNegativo : CorFontePositivo;
            base.OnTextChanged(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            string separador = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Both '.' and ',' are rewritten to the culture's separator before the check, so
            // either key types the right one.
            if (e.KeyChar == '.' || e.KeyChar == ',')
                e.KeyChar = separador[0];
            // The separator is accepted only once and only when decimals are configured. '-' is
            // accepted in any position while negatives are enabled; text that no longer parses
            // reads as 0 and becomes zero on leave.
            bool permitido = char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar)
                || (e.KeyChar == separador[0] && QuantidadeCasasDecimais > 0 && !Text.Contains(separador))
                || (e.KeyChar == '-' && HabilitarValorNegativo);
            // Setting Handled drops the character before it reaches the text.
            e.Handled = !permitido;
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (NtKeyDown == null)
                return;
            ntKeyDownEvent args = new ntKeyDownEvent(e.KeyData);
            NtKeyDown(this, args);
            // The handler's flags can only add suppression; an event already marked handled stays
            // handled.
            e.Handled |= args.Handled;
            e.SuppressKeyPress |= args.SuppressKeyPress;
        }
    }
}
