namespace JetLojaVenda.Forms
{
    partial class BuscaCliente
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCpfCnpj = new NtClass.Controls.ntText();
            this.txtNome = new NtClass.Controls.ntText();
            this.txtEndereco = new NtClass.Controls.ntText();
            this.txtCodigo = new NtClass.Controls.ntText();
            this.ntLabel1 = new NtClass.Controls.ntLabel();
            this.ntLabel2 = new NtClass.Controls.ntLabel();
            this.ntLabel3 = new NtClass.Controls.ntLabel();
            this.ntLabel4 = new NtClass.Controls.ntLabel();
            this.cmdConfirmar = new NtClass.Controls.ntButton();
            this.cmdClear = new NtClass.Controls.ntButton();
            this.cmdCancel = new NtClass.Controls.ntButton();
            this.ntShape1 = new NtClass.Controls.ntShape();
            this.ntShape2 = new NtClass.Controls.ntShape();
            this.ntShape3 = new NtClass.Controls.ntShape();
            this.ntLabel5 = new NtClass.Controls.ntLabel();
            this.txtEmail = new NtClass.Controls.ntText();
            this.btnCadastrar = new NtClass.Controls.ntButton();
            this.cmdFinanceiro = new NtClass.Controls.ntButton();
            this.SuspendLayout();
            // 
            // txtCpfCnpj
            // 
            this.txtCpfCnpj.Location = new System.Drawing.Point(234, 17);
            this.txtCpfCnpj.Name = "txtCpfCnpj";
            this.txtCpfCnpj.Size = new System.Drawing.Size(167, 22);
            this.txtCpfCnpj.TabIndex = 0;
            this.txtCpfCnpj.TextAnterior = null;
            this.txtCpfCnpj.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCpfCnpj_KeyDown);
            this.txtCpfCnpj.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtCpfCnpj_MouseDown);
            this.txtCpfCnpj.Validating += new System.ComponentModel.CancelEventHandler(this.txtCpfCnpj_Validating);
            // 
            // txtNome
            // 
            this.txtNome.Location = new System.Drawing.Point(15, 88);
            this.txtNome.MaxLength = 40;
            this.txtNome.Name = "txtNome";
            this.txtNome.ReadOnly = true;
            this.txtNome.Size = new System.Drawing.Size(386, 22);
            this.txtNome.TabIndex = 2;
            this.txtNome.TextAnterior = null;
            // 
            // txtEndereco
            // 
            this.txtEndereco.Location = new System.Drawing.Point(15, 132);
            this.txtEndereco.MaxLength = 40;
            this.txtEndereco.Name = "txtEndereco";
            this.txtEndereco.ReadOnly = true;
            this.txtEndereco.Size = new System.Drawing.Size(386, 22);
            this.txtEndereco.TabIndex = 3;
            this.txtEndereco.TextAnterior = null;
            // 
            // txtCodigo
            // 
            this.txtCodigo.Location = new System.Drawing.Point(72, 17);
            this.txtCodigo.Name = "txtCodigo";
            this.txtCodigo.Size = new System.Drawing.Size(80, 22);
            this.txtCodigo.TabIndex = 9;
            this.txtCodigo.TextAnterior = null;
            this.txtCodigo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCodigo_KeyDown);
            this.txtCodigo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtCodigo_MouseDown);
            this.txtCodigo.Validating += new System.ComponentModel.CancelEventHandler(this.txtCodigo_Validating);
            // 
            // ntLabel1
            // 
            this.ntLabel1.AutoSize = true;
            this.ntLabel1.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel1.Location = new System.Drawing.Point(12, 20);
            this.ntLabel1.Name = "ntLabel1";
            this.ntLabel1.Size = new System.Drawing.Size(54, 14);
            this.ntLabel1.TabIndex = 12;
            this.ntLabel1.Text = "Código:";
            // 
            // ntLabel2
            // 
            this.ntLabel2.AutoSize = true;
            this.ntLabel2.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel2.Location = new System.Drawing.Point(158, 20);
            this.ntLabel2.Name = "ntLabel2";
            this.ntLabel2.Size = new System.Drawing.Size(70, 14);
            this.ntLabel2.TabIndex = 0;
            this.ntLabel2.Text = "CPF/CNPJ:";
            // 
            // ntLabel3
            // 
            this.ntLabel3.AutoSize = true;
            this.ntLabel3.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel3.Location = new System.Drawing.Point(12, 71);
            this.ntLabel3.Name = "ntLabel3";
            this.ntLabel3.Size = new System.Drawing.Size(41, 14);
            this.ntLabel3.TabIndex = 3;
            this.ntLabel3.Text = "Nome";
            // 
            // ntLabel4
            // 
            this.ntLabel4.AutoSize = true;
            this.ntLabel4.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel4.Location = new System.Drawing.Point(12, 115);
            this.ntLabel4.Name = "ntLabel4";
            this.ntLabel4.Size = new System.Drawing.Size(63, 14);
            this.ntLabel4.TabIndex = 5;
            this.ntLabel4.Text = "Endereço";
            // 
            // cmdConfirmar
            // 
            this.cmdConfirmar.Location = new System.Drawing.Point(15, 219);
            this.cmdConfirmar.Name = "cmdConfirmar";
            this.cmdConfirmar.Size = new System.Drawing.Size(75, 55);
            this.cmdConfirmar.TabIndex = 5;
            this.cmdConfirmar.Text = "Confirmar";
            this.cmdConfirmar.UseVisualStyleBackColor = true;
            this.cmdConfirmar.Click += new System.EventHandler(this.cmdConfirmar_Click);
            // 
            // cmdClear
            // 
            this.cmdClear.Location = new System.Drawing.Point(171, 219);
            this.cmdClear.Name = "cmdClear";
            this.cmdClear.Size = new System.Drawing.Size(75, 55);
            this.cmdClear.TabIndex = 7;
            this.cmdClear.Text = "Limpar";
            this.cmdClear.UseVisualStyleBackColor = true;
            this.cmdClear.Click += new System.EventHandler(this.cmdClear_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(249, 219);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 55);
            this.cmdCancel.TabIndex = 8;
            this.cmdCancel.Text = "Cancelar";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // ntShape1
            // 
            this.ntShape1.BackColor = System.Drawing.Color.Transparent;
            this.ntShape1.CausesValidation = false;
            this.ntShape1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape1.Location = new System.Drawing.Point(4, 2);
            this.ntShape1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape1.Name = "ntShape1";
            this.ntShape1.Size = new System.Drawing.Size(410, 50);
            this.ntShape1.TabIndex = 11;
            this.ntShape1.TabStop = false;
            // 
            // ntShape2
            // 
            this.ntShape2.BackColor = System.Drawing.Color.Transparent;
            this.ntShape2.CausesValidation = false;
            this.ntShape2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape2.Location = new System.Drawing.Point(4, 58);
            this.ntShape2.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape2.Name = "ntShape2";
            this.ntShape2.Size = new System.Drawing.Size(410, 155);
            this.ntShape2.TabIndex = 1;
            this.ntShape2.TabStop = false;
            // 
            // ntShape3
            // 
            this.ntShape3.BackColor = System.Drawing.Color.Transparent;
            this.ntShape3.CausesValidation = false;
            this.ntShape3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ntShape3.Location = new System.Drawing.Point(4, 210);
            this.ntShape3.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.ntShape3.Name = "ntShape3";
            this.ntShape3.Size = new System.Drawing.Size(410, 75);
            this.ntShape3.TabIndex = 7;
            this.ntShape3.TabStop = false;
            // 
            // ntLabel5
            // 
            this.ntLabel5.AutoSize = true;
            this.ntLabel5.BackColor = System.Drawing.Color.Transparent;
            this.ntLabel5.Location = new System.Drawing.Point(12, 163);
            this.ntLabel5.Name = "ntLabel5";
            this.ntLabel5.Size = new System.Drawing.Size(43, 14);
            this.ntLabel5.TabIndex = 14;
            this.ntLabel5.Text = "e-mail";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(15, 180);
            this.txtEmail.MaxLength = 50;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.ReadOnly = true;
            this.txtEmail.Size = new System.Drawing.Size(386, 22);
            this.txtEmail.TabIndex = 4;
            this.txtEmail.TextAnterior = null;
            // 
            // btnCadastrar
            // 
            this.btnCadastrar.Location = new System.Drawing.Point(93, 219);
            this.btnCadastrar.Name = "btnCadastrar";
            this.btnCadastrar.Size = new System.Drawing.Size(75, 55);
            this.btnCadastrar.TabIndex = 6;
            this.btnCadastrar.Text = "Cadastro";
            this.btnCadastrar.UseVisualStyleBackColor = true;
            this.btnCadastrar.Click += new System.EventHandler(this.btnCadastrar_Click);
            // 
            // cmdFinanceiro
            // 
            this.cmdFinanceiro.Location = new System.Drawing.Point(327, 219);
            this.cmdFinanceiro.Name = "cmdFinanceiro";
            this.cmdFinanceiro.Size = new System.Drawing.Size(77, 55);
            this.cmdFinanceiro.TabIndex = 15;
            this.cmdFinanceiro.TabStop = false;
            this.cmdFinanceiro.Text = "Financeiro";
            this.cmdFinanceiro.UseVisualStyleBackColor = true;
            this.cmdFinanceiro.Click += new System.EventHandler(this.cmdFinanceiro_Click);
            // 
            // BuscaCliente
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 295);
            this.Controls.Add(this.cmdFinanceiro);
            this.Controls.Add(this.btnCadastrar);
            this.Controls.Add(this.ntLabel5);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdClear);
            this.Controls.Add(this.cmdConfirmar);
            this.Controls.Add(this.ntLabel4);
            this.Controls.Add(this.ntLabel3);
            this.Controls.Add(this.ntLabel2);
            this.Controls.Add(this.ntLabel1);
            this.Controls.Add(this.txtCodigo);
            this.Controls.Add(this.txtEndereco);
            this.Controls.Add(this.txtNome);
            this.Controls.Add(this.txtCpfCnpj);
            this.Controls.Add(this.ntShape3);
            this.Controls.Add(this.ntShape2);
            this.Controls.Add(this.ntShape1);
            this.EnterProximoCampo = true;
            this.MaximizeBox = false;
            this.Name = "BuscaCliente";
            this.SempreEditando = true;
            this.ShowInTaskbar = false;
            this.Text = "Dados do Cliente";
            this.Shown += new System.EventHandler(this.BuscaCliente_Shown);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.BuscaCliente_PreviewKeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private NtClass.Controls.ntText txtCpfCnpj;
        private NtClass.Controls.ntText txtNome;
        private NtClass.Controls.ntText txtEndereco;
        private NtClass.Controls.ntText txtCodigo;
        private NtClass.Controls.ntLabel ntLabel1;
        private NtClass.Controls.ntLabel ntLabel2;
        private NtClass.Controls.ntLabel ntLabel3;
        private NtClass.Controls.ntLabel ntLabel4;
        private NtClass.Controls.ntButton cmdConfirmar;
        private NtClass.Controls.ntButton cmdClear;
        private NtClass.Controls.ntButton cmdCancel;
        private NtClass.Controls.ntShape ntShape1;
        private NtClass.Controls.ntShape ntShape2;
        private NtClass.Controls.ntShape ntShape3;
        private NtClass.Controls.ntLabel ntLabel5;
        private NtClass.Controls.ntText txtEmail;
        private NtClass.Controls.ntButton btnCadastrar;
        private NtClass.Controls.ntButton cmdFinanceiro;
    }
}
