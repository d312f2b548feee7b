/*
 * Shows a dialog that collects between one and four fingerprint images from whichever reader
 * answers, and shows each image in a row of picture boxes. When the form is shown, an iDBio reader
 * is tried first and polled in a blocking loop. If it is not connected and the Biokey engine
 * cannot be used, a Futronic reader is polled instead; otherwise the handler subscribes to Biokey
 * image events. Each image is wrapped in a FingerprintUser and handed to CapturedFingerprint
 * subscribers, then tinted red or lime by quality. Good images fill the slots in order, and
 * filling the last one closes the form with OK, while an abort or Cancel closes it with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GerenciadorOrientado
{
    namespace Digitais
    {
        public class frmCaptureBiokey : System.Windows.Forms.Form
        {
            /// <summary>
            /// The code reads AbortCapture and IsGood on the same object after the call returns, so
            /// a handler can end the capture or change how the image is judged.
            /// </summary>
            public delegate void CapturedFingerprintEventHandler( FingerprintUser fp );
            public event CapturedFingerprintEventHandler CapturedFingerprint;

            private SeldaDor.Digitais.Futronic m_Futronic;
            /// <summary>
            /// Creates the reader and calls Init on first access; the Shown handler calls Init
            /// again through this property and uses its result to decide whether a Futronic reader
            /// is present.
            /// </summary>
            private SeldaDor.Digitais.Futronic Futronic
            {
                get
                {
                    if( m_Futronic == null )
                    {
                        m_Futronic = new SeldaDor.Digitais.Futronic();
                        m_Futronic.Init();
                    }
                    return ( m_Futronic );
                }
            }

            /// <summary>
            /// Once engine creation has failed, this stays false and Biokey stops retrying; only
            /// Destroy sets it back to true.
            /// </summary>
            private static bool lBioKey = true;
            private static AxZKFPEngXControl.AxZKFPEngX s_Biokey = null;
            /// <summary>
            /// Static, so every instance of this form shares one engine control. If creation or
            /// InitEngine throws, the exception is swallowed and the flag is cleared. The getter
            /// then returns whatever s_Biokey holds, which stays null if the constructor threw.
            /// </summary>
            private static AxZKFPEngXControl.AxZKFPEngX Biokey
            {
                get
                {
                    if( s_Biokey == null && lBioKey )
                        try
                        {
                            s_Biokey = new AxZKFPEngXControl.AxZKFPEngX();
                            s_Biokey.CreateControl();
                            s_Biokey.InitEngine();
                        }
                        catch
                        {
                            lBioKey = false;
                        }
                    return s_Biokey;
                }
            }

            private SeldaDor.Digitais.iDBio m_iDBio;
            /// <summary>
            /// Same lazy pattern as Futronic: the first access creates the reader and calls Init.
            /// </summary>
            private SeldaDor.Digitais.iDBio iDBio
            {
                get
                {
                    if( m_iDBio == null )
                    {
                        m_iDBio = new SeldaDor.Digitais.iDBio();
                        m_iDBio.Init();
                    }
                    return( m_iDBio );
                }
            }

            /// <summary>
            /// Releases all three readers and re-arms the Biokey retry flag. The shared static
            /// engine is ended here as well, which affects any other open instance. Dispose does
            /// not call this, so callers must call it; the Shown handler calls it itself before
            /// reporting that no sensor was found.
            /// </summary>
            public void Destroy()
            {
                lBioKey = true;
                if( s_Biokey != null )
                {
                    s_Biokey.EndEngine();
                    s_Biokey.Dispose();
                    s_Biokey = null;
                }
                if( m_Futronic != null )
                {
                    m_Futronic.Dispose();
                    m_Futronic = null;
                }
                if( m_iDBio != null )
                {
                    m_iDBio.Dispose();
                    m_iDBio = null;
                }
            }

            /// <summary>
            /// Holds one entry per slot. A slot keeps the latest attempt, so after a cancel the
            /// current slot can hold a bad or aborted image.
            /// </summary>
            public FingerprintUser[] Fingerprints { get { return m_Fingerprints; } }

            public int NumCaptured { get { return m_NumCaptured; } }
            public int NumCaptures { get { return m_NumCaptures; } }

            public frmCaptureBiokey()
                : this( 3 )
            { }

            private int m_NumCaptures = 3;
            /// <summary>
            /// Rejects counts outside 1–4, then lays out one 150×150 box per capture in a row. With
            /// 3 captures, the boxes start at x = 12, 174 and 336.
            /// </summary>
            public frmCaptureBiokey( int numCaptures )
            {
                if( numCaptures < 1 || numCaptures > 4 )
                    throw new ArgumentException( "numCaptures should be between 1 and 4" );

                m_NumCaptures = numCaptures;
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();

                m_Fingerprints = new FingerprintUser[m_NumCaptures];
                Size fpSize = new Size( 150, 150 );
                int spacing = 12;
                m_PctFp = new PictureBox[m_NumCaptures];

                for( int i = 0; i < m_NumCaptures; i++ )
                {
                    PictureBox p = new PictureBox();
                    p.Bounds = new Rectangle( spacing + ( fpSize.Width + spacing ) * i, spacing, fpSize.Width, fpSize.Height );
                    p.SizeMode = PictureBoxSizeMode.Zoom;
                    p.BackColor = SystemColors.Window;
                    p.BorderStyle = BorderStyle.FixedSingle;
                    p.Parent = this;

                    m_PctFp[i] = p;
                }

                // Width and Height include the borders, so the code adds only the difference in
                // client size. The client ends up 150+36+button height tall and 12+162×count wide;
                // with count 3, that is 498 wide.
                this.Height += ( fpSize.Height + 3 * spacing + btnCancel.Height - ClientSize.Height );
                this.Width += ( spacing + ( fpSize.Width + spacing ) * m_NumCaptures - ClientSize.Width );
            }

            /// <summary>
            /// Biokey event path. A zero or negative size is raised to 1 because the Bitmap
            /// constructor rejects non-positive dimensions.
            /// </summary>
            private void Biokey_OnImageReceived( object sender, AxZKFPEngXControl.IZKFPEngXEvents_OnImageReceivedEvent e )
            {
                int imgWidth = s_Biokey.ImageWidth;
                int imgHeight = s_Biokey.ImageHeight;

                if( imgWidth <= 0 )
                    imgWidth = 1;
                if( imgHeight <= 0 )
                    imgHeight = 1;

                // m_NumCaptured is also the index of the slot being filled. It stays below the
                // array length here because the handler detaches when the last slot fills.
                PictureBox currentPct = m_PctFp[m_NumCaptured];

                Bitmap bmp = new Bitmap( imgWidth, imgHeight );
                Graphics g = Graphics.FromImage( bmp );
                IntPtr hdc = g.GetHdc();
                // The engine paints into the bitmap through its device context; the context must
                // be released before the Graphics object is used for the tint below.
                s_Biokey.PrintImageAt( hdc.ToInt32(), 0, 0, imgWidth, imgHeight );
                g.ReleaseHdc( hdc );

                FingerprintUser fp = new FingerprintUser( bmp );

                // The untinted preview is shown only when a subscriber exists, so subscribers see
                // the raw image before they decide.
                if( CapturedFingerprint != null )
                {
                    currentPct.Image = bmp;
                    currentPct.Refresh();
                    CapturedFingerprint( fp );
                }

                // The handler detaches before closing so that no further engine events reach this
                // form.
                if( fp.AbortCapture )
                {
                    g.Dispose();
                    s_Biokey.OnImageReceived -= new AxZKFPEngXControl.IZKFPEngXEvents_OnImageReceivedEventHandler( Biokey_OnImageReceived );
                    this.DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }

                // An alpha of 128 gives a roughly half-transparent wash over the whole image, so
                // the print stays visible under the colour.
                if( !fp.IsGood )
                    g.FillRectangle( new SolidBrush( Color.FromArgb( 128, Color.Red ) ), 0, 0, imgWidth, imgHeight );
                else
                    g.FillRectangle( new SolidBrush( Color.FromArgb( 128, Color.Lime ) ), 0, 0, imgWidth, imgHeight );
                g.Dispose();

                currentPct.Image = bmp;
                m_Fingerprints[m_NumCaptured] = fp;

                if( fp.IsGood )
                {
                    // The count advances only on a good image. With 3 captures, the third good
                    // image moves the count from 2 to 3, which closes the form with OK; a bad
                    // image leaves the count unchanged, so the same slot is retried.
                    if( ++m_NumCaptured >= m_NumCaptures )
                    {
                        currentPct.Refresh();
                        lblStatus.Text = MsgFinished;
                        lblStatus.Refresh();
                        s_Biokey.OnImageReceived -= new AxZKFPEngXControl.IZKFPEngXEvents_OnImageReceivedEventHandler( Biokey_OnImageReceived );
                        this.DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    else
                        UpdateStatusText();
                }
                else
                    lblStatus.Text = MsgBadFingerprint;
            }

            /// <summary>
            /// Shared by the iDBio and Futronic loops and tints the supplied bitmap in place.
            /// Unlike the Biokey path, subscribers are called only when the reader reported the
            /// image as good. The final verdict is the reader flag ANDed with fp.IsGood.
            /// </summary>
            private void Engine_OnImageReceived( System.Drawing.Bitmap _img, bool _isGood )
            {
                PictureBox currentPct = m_PctFp[m_NumCaptured];

                Graphics g = Graphics.FromImage( _img );
                IntPtr hdc = g.GetHdc();
                g.ReleaseHdc( hdc );

                FingerprintUser fp = new FingerprintUser( _img );

                // The single & evaluates both operands; the result is the same as && here because
                // the left operand has no side effects.
                if( CapturedFingerprint != null & _isGood )
                {
                    currentPct.Image = _img;
                    currentPct.Refresh();
                    CapturedFingerprint( fp );
                }

                if( fp.AbortCapture )
                {
                    g.Dispose();
                    this.DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }

                // A good image from the reader still counts as bad if the FingerprintUser says so,
                // which keeps the count and the tint from advancing.
                _isGood &= fp.IsGood;

                if( !_isGood )
                    g.FillRectangle( new SolidBrush( Color.FromArgb( 128, Color.Red ) ), 0, 0, _img.Width, _img.Height );
                else
                    g.FillRectangle( new SolidBrush( Color.FromArgb( 128, Color.Lime ) ), 0, 0, _img.Width, _img.Height );
                g.Dispose();

                currentPct.Image = _img;
                m_Fingerprints[m_NumCaptured] = fp;

                if( _isGood )
                {
                    if( ++m_NumCaptured >= m_NumCaptures )
                    {
                        currentPct.Refresh();
                        lblStatus.Text = MsgFinished;
                        lblStatus.Refresh();
                        this.DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                    else
                        UpdateStatusText();
                }
                else
                    lblStatus.Text = MsgBadFingerprint;
            }

            private PictureBox[] m_PctFp;
            private const string MsgFirstFp = "Coloque o dedo no sensor...";
            private const string MsgIntermediateFp = "Coloque o dedo mais {0} vezes...";
            private const string MsgLastFp = "Coloque o dedo mais uma vez...";
            private const string MsgFinished = "Por favor aguarde...";
            private const string MsgBadFingerprint = "Qualidade ruim, tente novamente...";

            private FingerprintUser[] m_Fingerprints;
            /// <summary>
            /// Counts good captures; it only grows, and it indexes both m_PctFp and m_Fingerprints.
            /// </summary>
            private int m_NumCaptured = 0;
            /// <summary>
            /// The iDBio and Futronic branches block inside this handler until every slot is filled
            /// or Cancel is set, pumping messages as they go. The Biokey branch returns at once and
            /// captures then arrive through events.
            /// </summary>
            private void frmCaptureBiokey_Shown( object sender, EventArgs e )
            {
                try
                {
                    if( iDBio.Connected )
                    {
                        // Each pass runs one capture attempt; Engine_OnImageReceived advances the
                        // count or leaves it unchanged for a retry.
                        while( m_NumCaptured < m_NumCaptures )
                        {
                            UpdateStatusText();

                            // Pumps messages so the form repaints and Cancel stays clickable
                            // during the blocking loop; a cancel ends the capture here.
                            Application.DoEvents();
                            if( this.DialogResult == DialogResult.Cancel )
                                break;

                            Bitmap bmp;
                            // Returns the reader's quality verdict and hands back the image
                            // through bmp.
                            bool IsGood = iDBio.CaptureImage( out bmp );

                            Engine_OnImageReceived( bmp, IsGood );
                        }
                    }
                    else if( Biokey == null || !lBioKey || Biokey.SensorCount == 0 )
                    {
                        // Reached when the Biokey engine is null, flagged unusable, or reports no
                        // sensors. The Biokey getter may have just tried to create the engine.
                        if( Futronic.Init() )
                        {
                            UpdateStatusText();
                            Application.DoEvents();

                            // Edge detection: only one image is taken per finger placement, and
                            // the finger must leave the sensor (IsFinger false) before the next
                            // image is taken.
                            bool closed = true;

                            while( m_NumCaptured < m_NumCaptures )
                            {
                                Application.DoEvents();
                                if( this.DialogResult == DialogResult.Cancel )
                                    break;
                                if( Futronic.IsFinger )
                                {
                                    if( closed )
                                    {
                                        Bitmap bmp = Futronic.ExportBitMap();

                                        // Cuts a 260×320 window centred horizontally and placed
                                        // three quarters of the way down the vertical slack. For a
                                        // 320×480 image, the offsets are (30, 120).
                                        int xOffset = ( bmp.Width - 260 ) / 2;
                                        int yOffset = (int)( ( bmp.Height - 320 ) * 0.75 );

                                        bmp = bmp.Clone( new Rectangle( xOffset, yOffset, 260, 320 ), bmp.PixelFormat );

                                        Engine_OnImageReceived( bmp, true );

                                        closed = false;
                                        Application.DoEvents();
                                    }
                                }
                                else
                                    closed = true;
                            }
                        }
                        else
                        {
                            // Releases the readers before throwing so that the catch below can log
                            // the error, tell the user and close the form.
                            this.Destroy();
                            throw new ApplicationException( "Nenhum sensor detectado!" );
                        }
                    }
                    else if( lBioKey )
                    {
                        // Selects the first sensor and waits for its events; from here on,
                        // captures are handled by Biokey_OnImageReceived.
                        Biokey.SensorIndex = 0;
                        Biokey.OnImageReceived += new AxZKFPEngXControl.IZKFPEngXEvents_OnImageReceivedEventHandler( Biokey_OnImageReceived );
                    }
                    else
                    {
                        throw new ApplicationException( "Nenhum sensor detectado!" );
                    }
                }
                catch( Exception ex )
                {
                    // Every failure in the branches above ends here: the full exception is logged,
                    // the message is shown, and the form closes without starting a capture.
                    SeldaDor.BaseDados.gravaLog( "Erro inicializando sensor! " + ex.ToString(), true );
                    MessageBox.Show( "Erro inicializando sensor!\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error );
                    Close();
                    return;
                }
                UpdateStatusText();
            }

            /// <summary>
            /// Picks the prompt from the progress. With 4 captures, counts 0 to 3 give the first
            /// prompt, "3 more", "2 more" and the last prompt. With 1 capture, count 0 matches the
            /// first branch before the last-prompt check.
            /// </summary>
            private void UpdateStatusText()
            {
                string txt;

                if( m_NumCaptured == 0 )
                    txt = MsgFirstFp;
                else if( m_NumCaptured == m_NumCaptures - 1 )
                    txt = MsgLastFp;
                else
                    txt = string.Format( MsgIntermediateFp, m_NumCaptures - m_NumCaptured );
                lblStatus.Text = txt;
            }

            /// <summary>
            /// Removing a new delegate built from the same target and method detaches the
            /// subscription added in the Shown handler.
            /// </summary>
            private void frmCaptureBiokey_FormClosed( object sender, FormClosedEventArgs e )
            {
                // The close box does not pass through btnCancel_Click.
                if( s_Biokey != null )
                    s_Biokey.OnImageReceived -= new AxZKFPEngXControl.IZKFPEngXEvents_OnImageReceivedEventHandler( Biokey_OnImageReceived );
            }

            /// <summary>
            /// Setting DialogResult to Cancel is what the blocking loops in the Shown handler
            /// check, so they stop at their next pass.
            /// </summary>
            private void btnCancel_Click( object sender, System.EventArgs e )
            {
                lblStatus.Text = MsgFinished;
                lblStatus.Refresh();
                if( s_Biokey != null )
                    s_Biokey.OnImageReceived -= new AxZKFPEngXControl.IZKFPEngXEvents_OnImageReceivedEventHandler( Biokey_OnImageReceived );
                this.DialogResult = DialogResult.Cancel;
                Close();
            }

            #region Windows Form Designer generated code
            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose( bool disposing )
            {
                if( disposing && components != null )
                {
                    components.Dispose();
                }
                base.Dispose( disposing );
            }

            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( frmCaptureBiokey ) );
                btnCancel = new Button();
                lblStatus = new Label();
                SuspendLayout();
                // 
                // btnCancel
                // 
                btnCancel.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
                btnCancel.DialogResult = DialogResult.Cancel;
                btnCancel.Location = new Point( 198, 228 );
                btnCancel.Name = "btnCancel";
                btnCancel.Size = new Size( 75, 23 );
                btnCancel.TabIndex = 0;
                btnCancel.Text = "Cancelar";
                btnCancel.UseVisualStyleBackColor = true;
                btnCancel.Click += new EventHandler( btnCancel_Click );
                // 
                // lblStatus
                // 
                lblStatus.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right ) ) );
                lblStatus.Location = new Point( 6, 233 );
                lblStatus.Name = "lblStatus";
                lblStatus.Size = new Size( 186, 13 );
                lblStatus.TabIndex = 1;
                lblStatus.Text = "Inicializando...";
                // 
                // frmCaptureBiokey
                // 
                AutoScaleDimensions = new SizeF( 6F, 13F );
                AutoScaleMode = AutoScaleMode.Font;
                CancelButton = btnCancel;
                ClientSize = new Size( 284, 262 );
                Controls.Add( lblStatus );
                Controls.Add( btnCancel );
                FormBorderStyle = FormBorderStyle.FixedSingle;
                Icon = (( System.Drawing.Icon )( resources.GetObject( "$this.Icon" ) ));
                MaximizeBox = false;
                MinimizeBox = false;
                Name = "frmCaptureBiokey";
                StartPosition = FormStartPosition.CenterParent;
                Text = "Capturar digitais";
                Shown += new EventHandler( frmCaptureBiokey_Shown );
                FormClosed += new FormClosedEventHandler( frmCaptureBiokey_FormClosed );
                ResumeLayout( false );
            }
            #endregion

            private Label lblStatus;
            private Button btnCancel;

            private System.ComponentModel.IContainer components = null;
        }
    }
}
