/*
 * A text-editing control that wraps one docked TextBox, grows its own height when the text
 * outgrows the box's width, and forwards the box's key events through InputReceived. The
 * constructor builds the child box before hooking its events, so the starting height is known
 * before any resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;

internal class EditorTextBox : UserControl
{
	public const int LineSpacing = 20;
	private IContainer components;
	private TextBox textBox;
	private int initialHeight;
	private int textWidth;
	private int measureWidth;
	private EventHandler inputReceived;
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent()
	{
		textBox = new TextBox();
		SuspendLayout();
		textBox.Dock = DockStyle.Fill;
		textBox.Location = new Point(0, 0);
		textBox.Margin = new Padding(0);
		textBox.Multiline = true;
		textBox.Name = HeaderClickEventHandler.b("\uebba\ue2be\ue398\ue48e\ueb84", 7);
		textBox.Size = new Size(745, 25);
		textBox.TabIndex = 0;
		base.AutoScaleDimensions = new SizeF(6f, 12f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Controls.Add(textBox);
		base.Margin = new Padding(0);
		base.Name = HeaderClickEventHandler.b("\uebba\ue2be\ue398\ue48e\ueb84", 7);
		base.Size = new Size(745, 25);
		ResumeLayout(performLayout: false);
		PerformLayout();
	}
	public EditorTextBox()
	{
		InitializeComponent();
		AttachEvents();
	}
	private void AttachEvents()
	{
		textBox.KeyDown += OnTextBoxKey;
		textBox.KeyUp += OnTextBoxKey;
		textBox.TextChanged += OnTextBoxTextChanged;
		// Read once, after designer sizing, as the base height every resize adds to or returns to.
		initialHeight = textBox.Height;
	}
	private void OnTextBoxTextChanged(object sender, EventArgs e)
	{
		textWidth = textBox.Width;
		Graphics graphics = CreateGraphics();
		int num = Convert.ToInt32(graphics.MeasureString(textBox.Text, textBox.Font, measureWidth).Width);
		if (num > textWidth)
		{
			textBox.Multiline = true;
			// Integer division counts whole box widths: text measuring 1600 pixels in a 745-pixel
			// box gives 1600/745 = 2, so the height becomes 40 plus the initial height.
			base.Height = num / textWidth * 20 + initialHeight;
		}
		else
		{
			textBox.Multiline = false;
			base.Height = initialHeight;
		}
	}
	private void OnTextBoxKey(object sender, KeyEventArgs e)
	{
		// KeyDown and KeyUp both arrive here, so one press and release raises InputReceived twice.
		this.inputReceived?.Invoke(sender, e);
	}
	public string EditorText
	{
		get
		{
			return textBox.Text;
		}
		set
		{
			// Assigning only on change avoids a needless TextChanged and resize.
			if (textBox.Text != value)
			{
				textBox.Text = value;
			}
		}
	}
	internal int CaretPosition
	{
		get
		{
			return textBox.SelectionStart;
		}
		set
		{
			textBox.SelectionStart = value;
			textBox.Focus();
		}
	}
	internal event EventHandler InputReceived
	{
		add
		{
			EventHandler eventHandler = this.inputReceived;
			EventHandler eventHandler2;
			// Retries until no other thread swapped the delegate between the read and the write.
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.inputReceived, value2, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this.inputReceived;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.inputReceived, value2, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}
	}
}
