using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

public sealed class AboutDialog : Form, IAppModule
{
  private System.ComponentModel.IContainer components;
  private Button okButton;
  private Label logoLabel;
  private Label descriptionLabel;
  private Label titleLabel;

  public AboutDialog()
  {
    InitializeComponent();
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
    okButton = new Button();
    logoLabel = new Label();
    descriptionLabel = new Label();
    titleLabel = new Label();
    SuspendLayout();
    okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    okButton.Location = new Point(192, 71);
    okButton.Name = "okBtn";
    okButton.Size = new Size(75, 23);
    okButton.TabIndex = 3;
    okButton.Text = "OK";
    okButton.UseVisualStyleBackColor = true;
    okButton.Click += new EventHandler(OkButton_Click);
    logoLabel.Location = new Point(9, 12);
    logoLabel.Name = "logo";
    logoLabel.Size = new Size(36, 36);
    logoLabel.TabIndex = 0;
    descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    descriptionLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
    descriptionLabel.Location = new Point(52, 27);
    descriptionLabel.Name = "label1";
    descriptionLabel.Size = new Size(214, 40);
    descriptionLabel.TabIndex = 2;
    descriptionLabel.Text = "label1";
    titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    titleLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
    titleLabel.Location = new Point(52, 12);
    titleLabel.Name = "label2";
    titleLabel.Size = new Size(214, 15);
    titleLabel.TabIndex = 1;
    titleLabel.Text = "SE-TrayMenu";
    AutoScaleDimensions = new SizeF(6F, 13F);
    AutoScaleMode = AutoScaleMode.Font;
    ClientSize = new Size(278, 105);
    Controls.Add(titleLabel);
    Controls.Add(descriptionLabel);
    Controls.Add(logoLabel);
    Controls.Add(okButton);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "AboutForm";
    ShowIcon = false;
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterScreen;
    Text = "AboutForm";
    ResumeLayout(false);
  }

  private void OkButton_Click(Object sender, EventArgs e)
  {
    Close();
  }

  /// <summary>
  /// Icon, title and version text are filled in at load, not in InitializeComponent, so the
  /// designer placeholders are replaced.
  /// </summary>
  protected override void OnLoad(EventArgs e)
  {
    base.OnLoad(e);

    Icon = AppIcons.PrimaryIcon();
    logoLabel.Image = Icon.ToBitmap();
    titleLabel.Text = GetProductName();
    descriptionLabel.Text = "Version " + GetVersion() + "\r";
    descriptionLabel.Text += GetCopyright() + "\r";
    descriptionLabel.Text += "\r";
    // Caption and button text come from the localizer; call RefreshText again after a language
    // change.
    RefreshText();
  }

  public void RefreshText()
  {
    Text = AppHost.AppContext.GetText("About", "AboutForm");
    okButton.Text = AppHost.AppContext.GetText("OK", "OK");
  }

  private string GetVersion()
  {
    try
    {
      return Application.ProductVersion;
    }
    catch { }
    // The fallback values are used only when the Application properties throw.
    return "1.2.2007.4052";
  }

  private string GetProductName()
  {
    try
    {
      return Application.ProductName;
    }
    catch { }
    return "SE-TrayMenu";
  }

  private string GetCopyright()
  {
    try
    {
      Attribute attribute = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
      AssemblyCopyrightAttribute copyright = attribute as AssemblyCopyrightAttribute;

      return copyright.Copyright;
    }
    catch { }
    return "(c) ...";
  }
}
