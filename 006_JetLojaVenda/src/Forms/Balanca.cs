/*
 * Shows a dialog that reads a weight from a serial scale and shows that weight and the resulting
 * subtotal for one item. Load opens the port from the configured settings and starts a 500 ms
 * timer. Incoming text piles up in a shared buffer, and a parser chosen by model pulls the latest
 * weight out of it into the private peso field. Each tick asks the scale for a reading (for most
 * models) and redraws weight and subtotal from peso. The button copies peso into the public Peso
 * field and closes the form.
 */
using JetLojaVenda.Class;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO.Ports;
using System.Globalization;
using ParametrosSQL = JetLojaVenda.Class.ParametrosSQL;

namespace JetLojaVenda.Forms
{
    public class Balanca : NtClass.Forms.ntFormBase
    {
        /// <summary>
        /// Nenhuma and DigitoVerificador have no parser in serialPort1_DataReceived, so with those
        /// models incoming data is never read and the weight stays 0.
        /// </summary>
        public enum ModeloBalanca
        {
            Nenhuma = 1,
            Filizola_Pluris = 2,
            Filizola_Star = 3,
            Urano_USE_P2 = 4,
            Urano_USE_CB2 = 5,
            Toledo_Prt2 = 6,
            Toledo_Prt3 = 7,
            DigitoVerificador = 8,
        }

        private System.IO.Ports.SerialPort serialPort1;
        private NtClass.Controls.ntShape ntShape1;
        private NtClass.Controls.ntLabel ntLabel1;
        private NtClass.Controls.ntButton ntButton1;
        private NtClass.Controls.ntTextNumber txtPeso;
        private NtClass.Controls.ntLabel ntLabel2;
        private System.Windows.Forms.Timer timer1;
        private NtClass.Controls.ntLabel ntLabel3;
        private NtClass.Controls.ntLabel ntLabel4;
        private NtClass.Controls.ntLabel txtDescricao;
        private NtClass.Controls.ntLabel txtPrecoUnitario;
        private NtClass.Controls.ntLabel txtSubtotal;

        public string DescricaoMercadoria = "";
        public decimal ValorUnitario = 0;
        public NtClass.Code.Util.TipoCalculo Calculo = NtClass.Code.Util.TipoCalculo.Multiplicar;

        /// <summary>
        /// These port settings start from the stored parameters. A caller can overwrite them before
        /// the form loads, because Balanca_Load reads them only at that point.
        /// </summary>
        public ModeloBalanca Modelo_Balanca = (ModeloBalanca)ParametrosSQL.BalancaSerial.Modelo.Valor;
        public string PortaSerial = ParametrosSQL.BalancaSerial.Porta.Valor;
        public int Velocidade = ParametrosSQL.BalancaSerial.Velocidade.Valor;
        public int Bits = ParametrosSQL.BalancaSerial.Bits.Valor;
        public Parity Paridade = (Parity)ParametrosSQL.BalancaSerial.Paridade.Valor;
        public StopBits BitsParada = (StopBits)ParametrosSQL.BalancaSerial.StopBit.Valor;
        public Handshake ControleFluxo = (Handshake)ParametrosSQL.BalancaSerial.ControleFluxo.Valor;

        /// <summary>
        /// Working weight, written by the parsers and by manual entry. Peso gets it only when the
        /// button is clicked, so closing the form any other way leaves Peso at 0.
        /// </summary>
        private decimal peso = 0;
        public decimal Peso = 0;

        /// <summary>
        /// Holds raw text across several DataReceived calls until a full reading is found. Each
        /// parser clears it only after pulling out a weight that is not blank.
        /// </summary>
        private StringBuilder BufferLeitura = new StringBuilder();

        private IContainer components = null;

        public Balanca()
        {
            InitializeComponent();
        }

        private void Balanca_Load(object sender, EventArgs e)
        {
            //Configuração da porta
            serialPort1.PortName = PortaSerial;
            serialPort1.BaudRate = Velocidade;
            serialPort1.DataBits = Bits;
            serialPort1.Parity = Paridade;
            serialPort1.StopBits = BitsParada;
            serialPort1.Handshake = ControleFluxo;
            // If the port cannot be opened, the exception leaves Load before the timer is started.
            serialPort1.Open();
            timer1.Enabled = true;

            txtDescricao.Text = DescricaoMercadoria;
            txtPrecoUnitario.Text = ValorUnitario.ToString().Replace('.',',');
        }

        /// <summary>
        /// SerialPort raises this event on a secondary thread, so peso is written here and read by
        /// the timer on the UI thread.
        /// </summary>
        private void serialPort1_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {

            switch (Modelo_Balanca)
            {
                case ModeloBalanca.Filizola_Pluris:
                    BufferLeitura.Append(serialPort1.ReadExisting().Replace('\0', ' '));
                    FilizolaPluris();
                    break;
                case ModeloBalanca.Filizola_Star:
                    BufferLeitura.Append(serialPort1.ReadExisting().Replace('\0', ' '));
                    FilizolaStar();
                    break;
                case ModeloBalanca.Urano_USE_P2:
                    BufferLeitura.Append(serialPort1.ReadExisting());
                    UranoMatricial();
                    break;
                case ModeloBalanca.Urano_USE_CB2:
                    BufferLeitura.Append(serialPort1.ReadExisting());
                    UranoTermica();
                    break;
                case ModeloBalanca.Toledo_Prt2:
                case ModeloBalanca.Toledo_Prt3:
                    BufferLeitura.Append(serialPort1.ReadExisting().Replace('\0', ' '));
                    Toledo();
                    break;
                default:
                    break;
            }

        }

        private void FilizolaPluris()
        {
            if (BufferLeitura.ToString().ToUpper().Contains(Convert.ToChar(2)) && BufferLeitura.ToString().ToUpper().Contains(Convert.ToChar(3)))
            {
                int indexResponseStart = BufferLeitura.ToString().IndexOf(Convert.ToChar(2), 0);
                // The weight field takes five characters starting two places after the start
                // marker. Until the buffer is long enough, the method waits for more data.
                if (BufferLeitura.Length < indexResponseStart + 7)
                    return;
                // Example: marker at index 0 and "01250" at indexes 2 to 6 gives 1250 / 1000 =
                // 1.25.
                string pesoProduto = BufferLeitura.ToString().Substring(indexResponseStart + 2,5).Trim();
                var divisor = 1000; 
                if (!string.IsNullOrWhiteSpace(pesoProduto))
                    BufferLeitura.Clear();

                decimal novopeso;
                if (decimal.TryParse(pesoProduto, NumberStyles.Any, CultureInfo.InvariantCulture, out novopeso))
                    peso = novopeso / divisor;
            }
        }

        private void FilizolaStar()
        {
            if (BufferLeitura.ToString().ToUpper().Contains(Convert.ToChar(2)) && BufferLeitura.ToString().ToUpper().Contains(Convert.ToChar(3)))
            {
                int indexResponseStart = BufferLeitura.ToString().IndexOf(Convert.ToChar(2), 0);
                if (BufferLeitura.Length < indexResponseStart + 9)
                    return;
                // Takes six characters starting three places after the marker and turns the comma
                // into a point. For example "01,250" becomes 1.250, with no divisor.
                string pesoProduto = BufferLeitura.ToString().Substring(indexResponseStart + 3, 6).Replace(",", ".").Trim();
                if (!string.IsNullOrWhiteSpace(pesoProduto))
                    BufferLeitura.Clear();

                decimal novopeso;
                if (decimal.TryParse(pesoProduto, NumberStyles.Any, CultureInfo.InvariantCulture, out novopeso))
                    peso = novopeso;
            }
        }

        private void UranoMatricial()
        {
            if (BufferLeitura.ToString().ToUpper().Contains("G"))
            {
                int indexResponseStart = BufferLeitura.ToString().ToUpper().IndexOf("G", 0);
                string pesoProduto = "";

                var divisor = 1000;
                // Walks backwards from the first G, putting digits, signs and separators in front
                // of the text already collected. It stops at the first other character once
                // something has been collected. For example "1,250KG" gives K (divisor 1), then
                // "1.250", so the weight is 1.25. "1250G" gives 1250 / 1000 = 1.25.
                for (int i = indexResponseStart; i > 0; i--)
                {
                    string caractere = BufferLeitura.ToString().Substring(i, 1).ToUpper();
                    //Verifica se a unidade de medida é KG
                    if (caractere == "K")
                    {
                        divisor = 1;
                        continue;
                    }
                    
                    //Trata o número pego na leitura
                    if ("+-0123456789.,".Contains(caractere))
                    {
                        pesoProduto = caractere.Replace(',', '.') + pesoProduto;
                        continue;
                    }
                    else if (!string.IsNullOrWhiteSpace(pesoProduto))
                        break;
                }

                if (!string.IsNullOrWhiteSpace(pesoProduto))
                    BufferLeitura.Clear();

                decimal novopeso;
                if (decimal.TryParse(pesoProduto, NumberStyles.Any, CultureInfo.InvariantCulture, out novopeso))
                    peso = novopeso / divisor;    
            }
        }

        private void UranoTermica()
        {
            try
            {
                int divisor = 1000;

                //Extrai a string que contém o peso
                string pesoTermica = ExtractString(BufferLeitura.ToString().ToUpper(), "PESO", "G");

                //Verifica se a unidade de Medida é em KG
                if (pesoTermica.ToUpper().Contains('K'))
                    divisor = 1;

                //Extrai apenas os valores numericos e ponto
                pesoTermica = Regex.Replace(pesoTermica.Replace(',', '.'), "[^-?\\d+\\.]", "");

                if (!string.IsNullOrWhiteSpace(pesoTermica))
                    BufferLeitura.Clear();

                decimal novopeso;
                if (decimal.TryParse(pesoTermica, NumberStyles.Any, CultureInfo.InvariantCulture, out novopeso))
                    peso = novopeso /divisor;
            }
            catch (Exception)
            {}
        }
        
        private void Toledo()
        {
            if (BufferLeitura.ToString().ToUpper().Contains(Convert.ToChar(2)) && BufferLeitura.ToString().ToUpper().Contains(Convert.ToChar(3)))
            {
                // Uses everything between the first start marker and the next end marker, divided
                // by 1000. For example "01250" gives 1.25.
                string pesoProduto = ExtractString(BufferLeitura.ToString(), Convert.ToChar(2).ToString(), Convert.ToChar(3).ToString()).Trim();
                var divisor = 1000;
                if (!string.IsNullOrWhiteSpace(pesoProduto))
                    BufferLeitura.Clear();

                decimal novopeso;
                if (decimal.TryParse(pesoProduto, NumberStyles.Any, CultureInfo.InvariantCulture, out novopeso))
                    peso = novopeso / divisor;    
            }    
        }

        private string ExtractString(string s, string tagIni, string tagEnd)
        {
            string returnValue = tagIni;
            // The search starts just after the first tagIni. When no tagEnd follows, the result is
            // an empty string, which callers treat as no reading.
            int startIndex = s.IndexOf(returnValue) + returnValue.Length;
            int endIndex = s.IndexOf(tagEnd, startIndex);
            return endIndex < 0 ? "" : s.Substring(startIndex, endIndex - startIndex);
        }
       
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Type.GetType("Mono.Runtime") != null && serialPort1.BytesToRead > 0)
                serialPort1_DataReceived(serialPort1, null); // o Mono não dispara DataReceived: o timer lê o que chegou
            // Each tick polls the scale by writing character code 5. Toledo_Prt2 and the models
            // not listed send nothing.
            switch (Modelo_Balanca)
            {
                case ModeloBalanca.Toledo_Prt2:
                    break;
                case ModeloBalanca.Filizola_Pluris:
                case ModeloBalanca.Filizola_Star:
                case ModeloBalanca.Urano_USE_P2:
                case ModeloBalanca.Urano_USE_CB2:
                case ModeloBalanca.Toledo_Prt3:
                    serialPort1.Write(Convert.ToChar(5).ToString());
                    break;
            }

            // ToString uses the current culture, and any point is then swapped for a comma for
            // display.
            txtPeso.Text = peso.ToString().Replace('.',',');
            txtPeso.Refresh();
            // The subtotal is peso times ValorUnitario, passed to calcularAT together with the
            // Calculo mode and 2 as the last argument.
            txtSubtotal.Text = NtClass.Code.Util.calcularAT(Calculo, (peso * ValorUnitario), 2).ToString().Replace('.', ',');
            txtSubtotal.Refresh();
        }

        private void Balanca_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer stops before the port closes, so no tick can write to a port that is
            // already closed.
            timer1.Enabled = false;
            serialPort1.Close();            
        }

        private void ntButton1_Click(object sender, EventArgs e)
        {
            Peso = peso;
            Close();
        }

        private void txtPeso_Enter(object sender, EventArgs e)
        {
            // Stops the timer so the ticks don't overwrite what the user types, and keeps the
            // current text so Leave can tell whether it was edited.
            timer1.Enabled = false;
            txtPeso.TextAnterior = txtPeso.Text;
        }

        private void txtPeso_Leave(object sender, EventArgs e)
        {
            // An unchanged field turns scale reading back on. An edited field keeps the timer off,
            // so the typed value stays. If the typed text can't be parsed, TryParse sets peso to
            // 0.
            if (txtPeso.TextAnterior == txtPeso.Text)
                timer1.Enabled = true;
            else
                decimal.TryParse(txtPeso.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out this.peso);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Connects the serial DataReceived event, the 500 ms timer tick, the button click, the
        /// weight field's Enter and Leave events, and the form's Load and FormClosing events. The
        /// weight mask allows three decimal places.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.ntShape1 = new NtClass.Controls.ntShape();
            this.ntLabel1 = new NtClass.Controls.ntLabel();
            this.ntButton1 = new NtClass.Controls.ntButton();
            this.txtPeso = new NtClass.Controls.ntTextNumber();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.ntLabel3 = new NtClass.Controls.ntLabel();
            this.ntLabel4 = new NtClass.Controls.ntLabel();
            this.txtDescricao = new NtClass.Controls.ntLabel();
            this.txtPrecoUnitario = new NtClass.Controls.ntLabel();
            this.txtSubtotal = new NtClass.Controls.ntLabel();
            this.SuspendLayout();
            // 
            // serialPort1
            // 
            this.serialPort1.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort1_DataReceived);
            // 
            // ntShape1
            // 
            this.ntShape1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ntShape1.BackColor = System.Drawing.Color.Transparent;
            this.ntShape1.CausesValidation = false;
            this.ntShape1.Font = new System.Drawing.Font("Arial Narrow", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape1.Location = new System.Drawing.Point(7, 8);
            this.ntShape1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape1.Name = "ntShape1";
            this.ntShape1.Size = new System.Drawing.Size(499, 168);
            this.ntShape1.TabIndex = 0;
            this.ntShape1.TabStop = false;
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel1.Location = new System.Drawing.Point(22, 29);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(230, 14);
            this.ntLabel1.TabIndex = 1;
            this.ntLabel1.Text = "Posicione o produto sobre a balança";
            // 
            // ntButton1
            // 
            this.ntButton1.Location = new System.Drawing.Point(331, 87);
            this.ntButton1.Name = "ntButton1";
            this.ntButton1.Size = new System.Drawing.Size(157, 64);
            this.ntButton1.TabIndex = 3;
            this.ntButton1.Text = "Efetuar Leitura";
            this.ntButton1.UseVisualStyleBackColor = true;
            this.ntButton1.Click += new System.EventHandler(this.ntButton1_Click);
            // 
            // txtPeso
            // 
            this.txtPeso.ColorOnFocus = System.Drawing.Color.Empty;
            this.txtPeso.CorFonteNegativo = System.Drawing.Color.Empty;
            this.txtPeso.CorFontePositivo = System.Drawing.Color.Empty;
            this.txtPeso.HabilitarValorNegativo = false;
            this.txtPeso.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.txtPeso.Location = new System.Drawing.Point(25, 87);
            this.txtPeso.Mask = "999999999.999";
            this.txtPeso.Name = "txtPeso";
            this.txtPeso.PromptChar = ' ';
            this.txtPeso.QuantidadeCasasDecimais = 3;
            this.txtPeso.Size = new System.Drawing.Size(100, 22);
            this.txtPeso.TabIndex = 4;
            this.txtPeso.Text = "        0000";
            this.txtPeso.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPeso.TextAnterior = null;
            this.txtPeso.Enter += new System.EventHandler(this.txtPeso_Enter);
            this.txtPeso.Leave += new System.EventHandler(this.txtPeso_Leave);
            // 
            // ntLabel2
            // 
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel2.Location = new System.Drawing.Point(128, 91);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(23, 14);
            this.ntLabel2.TabIndex = 5;
            this.ntLabel2.Text = "Kg";
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ntLabel3
            // 
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Location = new System.Drawing.Point(196, 91);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(24, 14);
            this.ntLabel3.TabIndex = 8;
            this.ntLabel3.Text = "R$";
            // 
            // ntLabel4
            // 
            this.ntLabel4.AutoSize = true;
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Location = new System.Drawing.Point(158, 132);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(61, 14);
            this.ntLabel4.TabIndex = 10;
            this.ntLabel4.Text = "Subtotal";
            // 
            // txtDescricao
            // 
            this.txtDescricao.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.txtDescricao.Location = new System.Drawing.Point(25, 53);
            this.txtDescricao.Name = "txtDescricao";
            this.txtDescricao.Size = new System.Drawing.Size(463, 22);
            this.txtDescricao.TabIndex = 11;
            this.txtDescricao.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPrecoUnitario
            // 
            this.txtPrecoUnitario.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.txtPrecoUnitario.Location = new System.Drawing.Point(225, 87);
            this.txtPrecoUnitario.Name = "txtPrecoUnitario";
            this.txtPrecoUnitario.Size = new System.Drawing.Size(100, 22);
            this.txtPrecoUnitario.TabIndex = 12;
            this.txtPrecoUnitario.Text = "0,00";
            this.txtPrecoUnitario.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtSubtotal
            // 
            this.txtSubtotal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.txtSubtotal.Location = new System.Drawing.Point(225, 128);
            this.txtSubtotal.Name = "txtSubtotal";
            this.txtSubtotal.Size = new System.Drawing.Size(100, 22);
            this.txtSubtotal.TabIndex = 13;
            this.txtSubtotal.Text = "0,00";
            this.txtSubtotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Balanca
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(512, 182);
            this.Controls.Add(this.txtSubtotal);
            this.Controls.Add(this.txtPrecoUnitario);
            this.Controls.Add(this.txtDescricao);
            this.Controls.Add(this.ntLabel4);
            this.Controls.Add(this.ntLabel3);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.txtPeso);
            this.Controls.Add(this.ntButton1);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.ntShape1);
            this.Name = "Balanca";
            this.SempreEditando = true;
            this.Text = "Comunicação com a balança";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Balanca_FormClosing);
            this.Load += new System.EventHandler(this.Balanca_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
