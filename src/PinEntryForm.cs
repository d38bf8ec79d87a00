/*
 * Shows a borderless, top-most dialog that asks for a key, checks its length according to a mode,
 * and hands the accepted text to the caller through GetPin. It can also hook the text box into the
 * native TKCSF library: RegisterWindow first initializes TKCSF with two callbacks and then
 * registers the text box handle. Data passed to HandleResponse is gathered in static fields that
 * every instance shares. Closing the form clears the response array and calls ExitTKCSF. The
 * panel's mouse handlers let the user drag the window, which has no title bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

public sealed class PinEntryForm : Form
{
    /// <summary>
    /// Chooses the length rule in OnOkClick and whether typing is limited to digits: 0 allows up to
    /// 32 characters, 1 needs 4 to 6, and 2 needs exactly 13; other values accept any non-empty
    /// text.
    /// </summary>
    private int mode;
    /// <summary>
    /// dragging and the two offsets carry the drag state between the panel's mouse down, move and
    /// up events.
    /// </summary>
    private bool dragging;
    private int dragOffsetX;
    private int dragOffsetY;
    public static string primaryResponse;
    public static string[] responses;
    public static string secondaryResponse;
    /// <summary>
    /// Because this sits in a static field, the delegates inside it stay reachable while native
    /// code may call them.
    /// </summary>
    public static TkcsfInitInfo initInfo;
    /// <summary>
    /// Next free slot in responses; each constructor resets it to zero.
    /// </summary>
    public static int responseCount = 0;
    /// <summary>
    /// Copied into the flags member of the init structure on each InitializeTkcsf call.
    /// </summary>
    public static uint initFlags = 1;
    private IContainer components = null;
    private string pin = string.Empty;
    private Panel panel;
    private PictureBox pictureBox;
    private Label promptLabel;
    private TextBox pinTextBox;
    private Button okButton;
    private Button closeButton;
    [DllImport("user32.dll", EntryPoint = "FindWindow")]
    private static extern IntPtr FindWindow(string className, string windowName);
    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);
    [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
    private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
    /// <summary>
    /// Each construction replaces the shared responses array with three empty slots, which discards
    /// responses gathered for an earlier instance; imageKind 1 picks one header image and any other
    /// value picks the other.
    /// </summary>
    public PinEntryForm(int mode, int imageKind)
    {
        this.InitializeComponent();
        responses = new string[3];
        responseCount = 0;
        if (imageKind == 1)
        {
            this.pictureBox.Image = Resources.GetImage6();
        }
        else
        {
            this.pictureBox.Image = Resources.GetImage8();
        }
        this.mode = mode;
        this.ActiveControl = this.pinTextBox;
        if (this.mode == 2)
        {
            this.promptLabel.Text = "请输入核查码（4~6位数字）：";
        }
    }

    /// <summary>
    /// Returns false without initializing when IsValid reports false; structSize is the marshalled
    /// size of TkcsfInitInfo.
    /// </summary>
    public bool InitializeTkcsf()
    {
        if (!TkcsfNative.IsValid())
        {
            return false;
        }
        PinEntryForm.initInfo = new TkcsfInitInfo
        {
            structSize = (uint)Marshal.SizeOf(typeof(TkcsfInitInfo)),
            version = 1,
            reserved = 0,
            flags = initFlags,
            bufferSize = 0x1000,
            licensePath = "TKCFCF118F72A3",
            readHandler = new ReadCallback(PinEntryForm.ReadBuffer),
            writeHandler = new ExchangeCallback(PinEntryForm.HandleResponse)
        };
        return TkcsfNative.InitializeTKCSF(ref initInfo);
    }

    /// <summary>
    /// The text box handle is registered only after initialization succeeds; a failed
    /// initialization returns false with nothing registered.
    /// </summary>
    public bool RegisterWindow()
    {
        if (this.InitializeTkcsf())
        {
            return TkcsfNative.RegisterHwnd2(this.pinTextBox.Handle, 0, null, null);
        }
        return false;
    }

    private void OnOkClick(object sender, EventArgs e)
    {
        // Empty text is rejected before the mode check, so every mode needs at least one
        // character.
        if (string.IsNullOrEmpty(this.pinTextBox.Text))
        {
            MessageBox.Show("秘钥为空！");
            return;
        }

        switch (this.mode)
        {
            case 0:
                // 0x20 is 32 characters; longer input clears the box and keeps the dialog open.
                if (this.pinTextBox.Text.Length > 0x20)
                {
                    MessageBox.Show(string.Format("错误提示：秘钥超长！", new object[0]));
                    this.pinTextBox.Clear();
                    return;
                }
                break;

            case 1:
                if (this.pinTextBox.Text.Length < 4 || this.pinTextBox.Text.Length > 6)
                {
                    MessageBox.Show(string.Format("错误提示：秘钥位数不符！", new object[0]));
                    this.pinTextBox.Clear();
                    return;
                }
                break;

            case 2:
                if (this.pinTextBox.Text.Length != 13)
                {
                    MessageBox.Show(string.Format("错误提示：秘钥位数不符！", new object[0]));
                    this.pinTextBox.Clear();
                    return;
                }
                break;
        }

        // Setting DialogResult closes the modal form; pin is assigned only here, so GetPin returns
        // an empty string after Cancel.
        this.pin = this.pinTextBox.Text;
        this.DialogResult = DialogResult.OK;
    }

    private void OnPanelMouseDown(object sender, MouseEventArgs e)
    {
        this.dragging = true;
        // The offsets are relative to the panel, which sits at the form's origin, so subtracting
        // them keeps the grab point under the cursor: a grab at (10,5) with the cursor at
        // (300,200) moves the form to (290,195).
        this.dragOffsetX = e.X;
        this.dragOffsetY = e.Y;
    }

    private void OnPanelMouseMove(object sender, MouseEventArgs e)
    {
        if (this.dragging)
        {
            Point mousePosition = Control.MousePosition;
            int x = mousePosition.X - this.dragOffsetX;
            mousePosition = Control.MousePosition;
            this.SetDesktopLocation(x, mousePosition.Y - this.dragOffsetY);
        }
    }

    private void OnPanelMouseUp(object sender, MouseEventArgs e)
    {
        this.dragging = false;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The KeyPress handler blocks non-digit keys other than Backspace in modes 1 and 2; FormClosed
    /// shuts down TKCSF, and Shown looks up the window by its title and brings it to the front.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(PinEntryForm));
        this.promptLabel = new Label();
        this.pinTextBox = new TextBox();
        this.okButton = new Button();
        this.closeButton = new Button();
        this.pictureBox = new PictureBox();
        this.panel = new Panel();
        ((ISupportInitialize)this.pictureBox).BeginInit();
        this.SuspendLayout();
        this.promptLabel.AutoSize = true;
        this.promptLabel.Location = new Point(0x12, 0x33);
        this.promptLabel.Name = ("label1");
        this.promptLabel.Size = new Size(0x51, 12);
        this.promptLabel.TabIndex = (2);
        this.promptLabel.Text = ("输入秘钥：");
        this.pinTextBox.BorderStyle = BorderStyle.FixedSingle;
        this.pinTextBox.Location = new Point(0x12, 0x52);
        this.pinTextBox.Name = ("txtAuth");
        this.pinTextBox.Size = new Size(0x103, 0x15);
        this.pinTextBox.TabIndex = (3);
        this.pinTextBox.UseSystemPasswordChar = true;
        this.pinTextBox.KeyPress += new KeyPressEventHandler((sender, e) =>
        {
            if ((this.mode == 1) || (this.mode == 2))
            {
                if (!char.IsDigit(e.KeyChar) && e.KeyChar != Convert.ToChar(Keys.Back))
                {
                    MessageBox.Show(StringDecoder.GetString(94021002));
                    e.Handled = true;
                }
            }
        });
        this.okButton.BackColor = Color.FromArgb(0x3e, 0x3c, 0x72);
        this.okButton.FlatAppearance.BorderSize = (0);
        this.okButton.FlatStyle = FlatStyle.Flat;
        this.okButton.ForeColor = Color.White;
        this.okButton.Location = new Point(0x40, 0x76);
        this.okButton.Name = ("button1");
        this.okButton.Size = new Size(0x4b, 0x21);
        this.okButton.TabIndex = (4);
        this.okButton.Text = ("确定");
        this.okButton.UseVisualStyleBackColor = false;
        this.okButton.Click += new EventHandler(this.OnOkClick);
        this.closeButton.BackColor = Color.FromArgb(0x3e, 0x3c, 0x72);
        this.closeButton.FlatAppearance.BorderSize = (0);
        this.closeButton.FlatStyle = FlatStyle.Flat;
        this.closeButton.ForeColor = Color.White;
        this.closeButton.Location = new Point(0x9b, 0x76);
        this.closeButton.Name = ("button2");
        this.closeButton.Size = new Size(0x4b, 0x21);
        this.closeButton.TabIndex = (5);
        this.closeButton.Text = ("关闭");
        this.closeButton.UseVisualStyleBackColor = false;
        this.closeButton.Click += (sender, e) =>
        {
            this.DialogResult = DialogResult.Cancel;
        };
        this.pictureBox.Location = new Point(0x12, 0x10);
        this.pictureBox.Name = ("pictureBox1");
        this.pictureBox.Size = new Size(0x103, 0x15);
        this.pictureBox.TabIndex = (1);
        this.pictureBox.TabStop = false;
        this.panel.BackColor = Color.White;
        this.panel.BorderStyle = BorderStyle.FixedSingle;
        this.panel.Location = new Point(0, 0);
        this.panel.Name = ("panel1");
        this.panel.Size = new System.Drawing.Size(0x126, 0xa5);
        this.panel.TabIndex = 0;
        this.panel.MouseDown += new MouseEventHandler(this.OnPanelMouseDown);
        this.panel.MouseMove += new MouseEventHandler(this.OnPanelMouseMove);
        this.panel.MouseUp += new MouseEventHandler(this.OnPanelMouseUp);
        this.AutoScaleDimensions = new SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.BackColor = Color.White;
        base.ClientSize = new System.Drawing.Size(0x126, 0xa5);
        base.Controls.Add(this.closeButton);
        base.Controls.Add(this.okButton);
        base.Controls.Add(this.pinTextBox);
        base.Controls.Add(this.promptLabel);
        base.Controls.Add(this.pictureBox);
        base.Controls.Add(this.panel);
        this.FormBorderStyle = FormBorderStyle.None;
        this.Icon = (Icon)resources.GetObject("$this.Icon");
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ("frmCert");
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = ("frmCert");
        base.TopMost = true;
        base.FormClosed += (sender, e) =>
        {
            this.ActiveControl = null;
            responses = null;
            TkcsfNative.ExitTKCSF();
        };
        base.Shown += (sender, e) =>
        {
            IntPtr windowHandle = FindWindow(null, this.Text);
            if (!windowHandle.Equals(IntPtr.Zero))
            {
                ShowWindowAsync(windowHandle, 1);
                SetForegroundWindow(windowHandle);
            }
        };
        ((ISupportInitialize)this.pictureBox).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Copies the bytes that native code passes and decodes them with the default code page.
    /// </summary>
    public static void ReadBuffer(IntPtr handle, IntPtr data, int length)
    {
        if (length != 0)
        {
            byte[] buffer = new byte[length];
            Marshal.Copy(data, buffer, 0, buffer.Length);
            string text = Encoding.Default.GetString(buffer);
        }
    }

    /// <summary>
    /// A call is recorded only when the third buffer is non-empty and a slot is free, so with three
    /// slots a fourth such call is ignored. The first and second buffers overwrite primaryResponse
    /// and secondaryResponse each time, while the third is added to responses. After the form
    /// closes, responses is null and later calls are ignored.
    /// </summary>
    public static void HandleResponse(IntPtr handle, IntPtr first, int firstLength, IntPtr second, int secondLength, IntPtr third, int thirdLength)
    {
        if (thirdLength != 0 && responses != null && responseCount < responses.Length)
        {
            byte[] firstBytes = new byte[firstLength];
            Marshal.Copy(first, firstBytes, 0, firstBytes.Length);
            primaryResponse = Encoding.Default.GetString(firstBytes);
            byte[] secondBytes = new byte[secondLength];
            Marshal.Copy(second, secondBytes, 0, secondBytes.Length);
            secondaryResponse = Encoding.Default.GetString(secondBytes);
            byte[] thirdBytes = new byte[thirdLength];
            Marshal.Copy(third, thirdBytes, 0, thirdBytes.Length);
            responses[responseCount++] = Encoding.Default.GetString(thirdBytes);
        }
    }

    public string GetPin()
    {
        return this.pin;
    }

    /// <summary>
    /// Signatures that native TKCSF calls through the delegates in TkcsfInitInfo.
    /// </summary>
    public delegate void ExchangeCallback(IntPtr handle, IntPtr first, int firstLength, IntPtr second, int secondLength, IntPtr third, int thirdLength);

    public delegate void ReadCallback(IntPtr handle, IntPtr data, int length);

    public static class TkcsfNative
    {
        [DllImport("TKCSF.dll", EntryPoint = "InitializeTKCSF", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InitializeTKCSF(ref PinEntryForm.TkcsfInitInfo info);
        [DllImport("TKCSF.dll", EntryPoint = "RegisterHwnd2", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RegisterHwnd2(IntPtr hWnd, uint options, string first, string second);
        [DllImport("TKCSF.dll", EntryPoint = "ExitTKCSF", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ExitTKCSF();
        [DllImport("TKCSF.dll", EntryPoint = "IsValid", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsValid();
    }

    /// <summary>
    /// The field order is the marshalled layout passed by reference to InitializeTKCSF; licensePath
    /// is marshalled as an ANSI string pointer and the delegates as function pointers.
    /// </summary>
    public struct TkcsfInitInfo
    {
        public uint structSize;
        public uint version;
        public uint flags;
        public uint reserved;
        public uint bufferSize;
        [MarshalAs(UnmanagedType.LPStr)]
        public string licensePath;
        public PinEntryForm.ReadCallback readHandler;
        public PinEntryForm.ExchangeCallback writeHandler;
    }
}
