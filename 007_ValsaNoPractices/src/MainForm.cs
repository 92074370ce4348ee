/*
 * Windows Forms window that, when the start button is clicked, applies an XSLT stylesheet from
 * App_Data to an XML data file, writes the result as an HTML file under Output, and then converts
 * that HTML file into a PDF beside it. The click handler puts the form into a busy state, runs
 * TransformDataSource on the UI thread and then restores the form. Each stage checks for its input
 * file and reports missing files or failed steps through System.Diagnostics.Trace instead of
 * throwing. The constructor sends those trace messages to the log text box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Xsl;
using LanvoDex;

namespace ValsaNo.Practices
{
    public class MainForm : Form
    {
        private TabControl CtrlTabControl_Main;
        private TabPage CtrlTabPage_RunEffect;
        private ImageList CtrlImageList_Main;
        private Button CtrlButton_Start;
        private PictureBox CtrlPictureBox_Loading;
        private RichTextBox CtrlRichTextBox_Log;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public MainForm()
        {
            // InitializeComponent has to run first so the log text box exists before the listener
            // is given it. The listener joins the process-wide Trace.Listeners collection, so any
            // Trace.Write call in the program appears in this box.
            InitializeComponent();
            RegisterControlEventMonitors();
            // 增加监听
            System.Diagnostics.Trace.Listeners.Add(new ViewLogTraceListener() { DisplayControl = CtrlRichTextBox_Log });
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the image list. The other controls are child controls, and
            // base.Dispose releases them.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.CtrlTabControl_Main = new System.Windows.Forms.TabControl();
            this.CtrlTabPage_RunEffect = new System.Windows.Forms.TabPage();
            this.CtrlImageList_Main = new System.Windows.Forms.ImageList(this.components);
            this.CtrlButton_Start = new System.Windows.Forms.Button();
            this.CtrlPictureBox_Loading = new System.Windows.Forms.PictureBox();
            this.CtrlRichTextBox_Log = new System.Windows.Forms.RichTextBox();
            this.CtrlTabControl_Main.SuspendLayout();
            this.CtrlTabPage_RunEffect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CtrlPictureBox_Loading)).BeginInit();
            this.SuspendLayout();
            // 
            // CtrlTabControl_Main
            // 
            this.CtrlTabControl_Main.Controls.Add(this.CtrlTabPage_RunEffect);
            this.CtrlTabControl_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CtrlTabControl_Main.ImageList = this.CtrlImageList_Main;
            this.CtrlTabControl_Main.Location = new System.Drawing.Point(0, 0);
            this.CtrlTabControl_Main.Name = "CtrlTabControl_Main";
            this.CtrlTabControl_Main.SelectedIndex = 0;
            this.CtrlTabControl_Main.Size = new System.Drawing.Size(784, 462);
            this.CtrlTabControl_Main.TabIndex = 0;
            // 
            // CtrlTabPage_RunEffect
            // 
            this.CtrlTabPage_RunEffect.Controls.Add(this.CtrlRichTextBox_Log);
            this.CtrlTabPage_RunEffect.Controls.Add(this.CtrlPictureBox_Loading);
            this.CtrlTabPage_RunEffect.Controls.Add(this.CtrlButton_Start);
            this.CtrlTabPage_RunEffect.ImageIndex = 2;
            this.CtrlTabPage_RunEffect.Location = new System.Drawing.Point(4, 26);
            this.CtrlTabPage_RunEffect.Name = "CtrlTabPage_RunEffect";
            this.CtrlTabPage_RunEffect.Size = new System.Drawing.Size(776, 432);
            this.CtrlTabPage_RunEffect.TabIndex = 0;
            this.CtrlTabPage_RunEffect.Text = "运行效果";
            this.CtrlTabPage_RunEffect.UseVisualStyleBackColor = true;
            // 
            // CtrlImageList_Main
            // 
            this.CtrlImageList_Main.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("CtrlImageList_Main.ImageStream")));
            this.CtrlImageList_Main.TransparentColor = System.Drawing.Color.Transparent;
            this.CtrlImageList_Main.Images.SetKeyName(0, "VisualStudio.png");
            this.CtrlImageList_Main.Images.SetKeyName(1, "Code.png");
            this.CtrlImageList_Main.Images.SetKeyName(2, "20150305111629896_easyicon_net_128.png");
            // 
            // CtrlButton_Start
            // 
            this.CtrlButton_Start.Location = new System.Drawing.Point(19, 15);
            this.CtrlButton_Start.Name = "CtrlButton_Start";
            this.CtrlButton_Start.Size = new System.Drawing.Size(75, 25);
            this.CtrlButton_Start.TabIndex = 0;
            this.CtrlButton_Start.Text = "开始执行";
            this.CtrlButton_Start.UseVisualStyleBackColor = true;
            // 
            // CtrlPictureBox_Loading
            // 
            this.CtrlPictureBox_Loading.Image = ((System.Drawing.Image)(resources.GetObject("CtrlPictureBox_Loading.Image")));
            this.CtrlPictureBox_Loading.Location = new System.Drawing.Point(111, 15);
            this.CtrlPictureBox_Loading.Name = "CtrlPictureBox_Loading";
            this.CtrlPictureBox_Loading.Size = new System.Drawing.Size(25, 25);
            this.CtrlPictureBox_Loading.TabIndex = 1;
            this.CtrlPictureBox_Loading.TabStop = false;
            this.CtrlPictureBox_Loading.Visible = false;
            // 
            // CtrlRichTextBox_Log
            // 
            this.CtrlRichTextBox_Log.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CtrlRichTextBox_Log.Location = new System.Drawing.Point(19, 63);
            this.CtrlRichTextBox_Log.Name = "CtrlRichTextBox_Log";
            this.CtrlRichTextBox_Log.Size = new System.Drawing.Size(736, 331);
            this.CtrlRichTextBox_Log.TabIndex = 2;
            this.CtrlRichTextBox_Log.Text = "";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(784, 462);
            this.Controls.Add(this.CtrlTabControl_Main);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Test Spire.NET PDF Components";
            this.CtrlTabControl_Main.ResumeLayout(false);
            this.CtrlTabPage_RunEffect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.CtrlPictureBox_Loading)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region 监听用户界面控件事件
        private void RegisterControlEventMonitors()
        {
            CtrlButton_Start.Click += MonitorStartButtonClickEvent;
        }

        /// <summary>
        /// With their default arguments, the two setters show the loading picture and disable the
        /// button. The explicit calls after TransformDataSource returns put both back, and this
        /// also happens when the transform only logged a missing file.
        /// </summary>
        private void MonitorStartButtonClickEvent(object sender, EventArgs e)
        {
            SetProgressPictureState();
            SetStartButtonEnabledProperty();
            TransformDataSource();
            SetStartButtonEnabledProperty(true);
            SetProgressPictureState(false);
        }
        #endregion

        #region 设置工程界面控制件状态
        private void SetProgressPictureState(bool visible = true)
        {
            CtrlPictureBox_Loading.Visible = visible;
        }
        private void SetStartButtonEnabledProperty(bool enabled = false)
        {
            CtrlButton_Start.Enabled = enabled;
        }
        #endregion

        #region 转换数据文件核心
        /// <summary>
        /// 获取数据原文件路径
        /// </summary>
        /// <returns></returns>
        private FileInfo FindDataSourceFile()
        {
            return new FileInfo(
                 Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"App_Data\XDataSource.xml"));
        }
        /// <summary>
        /// 获取数据转换文件路径
        /// </summary>
        /// <returns></returns>
        private FileInfo FindTransformFile()
        {
            return new FileInfo(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"App_Data\XDataSourceTransform.xslt"));
        }
        /// <summary>
        /// 转换数据
        /// </summary>
        private void TransformDataSource()
        {
            // The XSLT file is looked for only after the data file is found. The PDF step runs
            // only when both files exist.
            var dataFile = FindDataSourceFile();
            System.Diagnostics.Trace.Write("寻找数据文件" + dataFile.FullName);
            if (!dataFile.Exists)
                System.Diagnostics.Trace.Write(string.Format(@"数据文件{0}未找到！", dataFile.FullName));
            else
            {
                var transformFile = FindTransformFile();
                System.Diagnostics.Trace.Write("寻找数据转换文件" + transformFile.FullName);
                if (!transformFile.Exists)
                    System.Diagnostics.Trace.Write(string.Format(@"数据转换文件{0}未找到！", transformFile.FullName));
                else
                {
                    System.Diagnostics.Trace.Write("开始转换数据文件！");

                    var htmlFile = TransformXData(dataFile, transformFile);
                    System.Diagnostics.Trace.Write(string.Format("数据文件转换完毕！(已生成{0})", htmlFile.FullName));

                    TransformToPdf(htmlFile);
                }
            }
        }
        /// <summary>
        /// 利用XSLT转换XML数据文件 
        /// </summary>
        /// <param name="xDataSourceFile"></param>
        /// <param name="xTransformFile"></param>
        /// <returns></returns>
        private FileInfo TransformXData(FileInfo xDataSourceFile, FileInfo xTransformFile)
        {
            var htmlOutputDirectory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Output"));
            if (!htmlOutputDirectory.Exists) htmlOutputDirectory.Create();
            // The file name is the current time's hash code written in hex, so a hash of
            // 0x1A2B3C4D gives 1A2B3C4D.html.
            var htmlOutputFile = new FileInfo(Path.Combine(htmlOutputDirectory.FullName, System.DateTime.Now.GetHashCode().ToString("X") + ".html"));
            try
            {
                // The true argument turns on XSLT debugging support.
                var transform = new XslCompiledTransform(true);
                // 加载转换模板
                transform.Load(xTransformFile.FullName);

                // 执行转换
                transform.Transform(xDataSourceFile.FullName, htmlOutputFile.FullName);

            }
            catch
            {
                // The exception is not rethrown and the path is still returned. The caller
                // therefore logs completion, and TransformToPdf still tries this path; its own
                // catch logs the failure if the HTML cannot be loaded.
                System.Diagnostics.Trace.Write(string.Format(@"将数据文件转换为{0}时发生异常！", htmlOutputFile.FullName));
            }
            return htmlOutputFile;
        }
        /// <summary>
        /// 将HTML转换为新的PDF文件
        /// </summary>
        /// <param name="htmlFile"></param>
        private void TransformToPdf(System.IO.FileInfo htmlFile)
        {
            try
            {
                var pdfDoc = new PdfDocument();
                // The three false flags are passed straight to LanvoDex's LoadFromHTML.
                pdfDoc.LoadFromHTML(htmlFile.FullName, false, false, false);
                // The PDF name adds .pdf to the whole HTML name in the same folder, so
                // 1A2B3C4D.html becomes 1A2B3C4D.html.pdf.
                var pdfOutputFile = new System.IO.FileInfo(Path.Combine(htmlFile.Directory.FullName, htmlFile.Name + ".pdf"));
                pdfDoc.SaveToFile(pdfOutputFile.FullName, FileFormat.PDF);

                System.Diagnostics.Trace.Write(string.Format(@"已经将HTML文件转换为PDF类型的文件：{0}", pdfOutputFile.FullName));
                // These calls set the same idle state that the click handler restores after
                // TransformDataSource returns.
                SetStartButtonEnabledProperty(true);
                SetProgressPictureState(false);
            }
            catch
            {
                System.Diagnostics.Trace.Write(string.Format(@"无法转换HTML文件{0}为PDF类型！", htmlFile.FullName));
            }
        }
        #endregion
    }
}
