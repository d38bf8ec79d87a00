using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

public sealed class AboutForm : Form
{
    private BindingSource bindingSource;
    private Button okButton;
    private Label headerLabel;
    private Label infoLabel3;
    private Label infoLabel2;
    private LinkLabel websiteLinkLabel;
    private Label infoLabel1;
    private IContainer components = null;

    public AboutForm()
    {
        InitializeComponent();
    }

    private void okButton_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
        bindingSource = new BindingSource(components);
        okButton = new Button();
        headerLabel = new Label();
        infoLabel3 = new Label();
        infoLabel2 = new Label();
        websiteLinkLabel = new LinkLabel();
        infoLabel1 = new Label();
        ((ISupportInitialize)bindingSource).BeginInit();
        this.SuspendLayout();
        okButton.Location = new Point(200, 158);
        okButton.Name = StringDecoder.GetString(94026911);
        okButton.Size = new Size(110, 38);
        okButton.TabIndex = 0;
        okButton.Text = StringDecoder.GetString(94026985);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new EventHandler(okButton_Click);
        headerLabel.AutoSize = true;
        headerLabel.Location = new Point(12, 20);
        headerLabel.Name = StringDecoder.GetString(94026996);
        headerLabel.Size = new Size(437, 12);
        headerLabel.TabIndex = 1;
        headerLabel.Text = StringDecoder.GetString(94026945);
        infoLabel3.AutoSize = true;
        infoLabel3.Location = new Point(12, 95);
        infoLabel3.Name = StringDecoder.GetString(94027036);
        infoLabel3.Size = new Size(281, 12);
        infoLabel3.TabIndex = 5;
        infoLabel3.Text = StringDecoder.GetString(94027113);
        infoLabel2.AutoSize = true;
        infoLabel2.Location = new Point(12, 70);
        infoLabel2.Name = StringDecoder.GetString(94027178);
        infoLabel2.Size = new Size(485, 12);
        infoLabel2.TabIndex = 6;
        infoLabel2.Text = StringDecoder.GetString(94027191);
        websiteLinkLabel.AutoSize = true;
        websiteLinkLabel.Location = new Point(12, 134);
        websiteLinkLabel.Name = StringDecoder.GetString(94027228);
        websiteLinkLabel.Size = new Size(81, 12);
        websiteLinkLabel.TabIndex = 8;
        websiteLinkLabel.TabStop = true;
        websiteLinkLabel.Text = StringDecoder.GetString(94026285);
        websiteLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler((object sender, LinkLabelLinkClickedEventArgs e) =>
        {
            Process.Start(StringDecoder.GetString(94026829));
        });
        infoLabel1.AutoSize = true;
        infoLabel1.Location = new Point(12, 45);
        infoLabel1.Name = StringDecoder.GetString(94026246);
        infoLabel1.Size = new Size(473, 12);
        infoLabel1.TabIndex = 9;
        infoLabel1.Text = StringDecoder.GetString(94026259);
        this.AutoScaleDimensions = new SizeF(7f, 12f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.White;
        this.ClientSize = new Size(504, 202);
        this.Controls.Add(infoLabel1);
        this.Controls.Add(websiteLinkLabel);
        this.Controls.Add(infoLabel2);
        this.Controls.Add(infoLabel3);
        this.Controls.Add(headerLabel);
        this.Controls.Add(okButton);
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringDecoder.GetString(94026416);
        this.ShowIcon = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringDecoder.GetString(94026429);
        this.TopMost = true;
        ((ISupportInitialize)bindingSource).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
