/*
 * An enquiry screen for a handheld scanner that shows records already saved in a user file and
 * lets the user change their quantity or delete them. A barcode can come from the laser scanner
 * event or be typed and confirmed with Enter; both paths reach LookupBarcode, which searches the
 * user file and, when enabled, the PLU file for a description, price and stock figure. Arrow keys
 * instead step through the user file in record order. The user file's current record is the shared
 * state: display, Next and Previous, quantity change and delete all act on whichever record the
 * last search or read left current. DoFormState decides which controls are visible or enabled. The
 * scanner is hooked only while the barcode box has focus and is unhooked on load and on close.
 */
namespace JustScanCE
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class FormEnquiry : Form
    {
        private Label label1;
        private Label label5;
        private Label labelBarcode;
        private Label labelDateTime;
        private Label labelDescription;
        private Label labelNewQtyLabel;
        private Label labelPrice;
        private Label labelPriceLabel;
        private Label labelQty;
        private Label labelRecCount;
        private Label labelSoH;
        private Label labelSoHLabel;
        private Label labelTitle;
        /// <summary>
        /// Holds the quantity parsed in UpdateUserRecord until it is turned into a change to the
        /// current record.
        /// </summary>
        private double QtyEntered;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Only stores the files and flags; no record is read until Load. AllowFractions affects
        /// both how quantities are shown and whether non-integer input is accepted. ThePLUFile is
        /// used only when UsePLUFile is true.
        /// </summary>
        public FormEnquiry(UserFile TheUserFile, PLUFile ThePLUFile, bool AllowFractions, bool UsePLUFile)
        {
            this.InitializeComponent();
            this.EnqUserFile = TheUserFile;
            this.EnqPLUFile = ThePLUFile;
            this.FAllowFractions = AllowFractions;
            this.FUsePLUFile = UsePLUFile;
        }

        /// <summary>
        /// The scanner event is not assumed to arrive on the UI thread, so it always goes through
        /// DoUpdate rather than touching controls directly.
        /// </summary>
        private void BLLaserScanner2_Scanned(string BarcodeStr, string Symbology)
        {
            this.DoUpdate(BarcodeStr, Symbology);
        }

        private void BtnChangeQty_Click(object sender, EventArgs e)
        {
            this.DoFormState(FormStates.AskQuantity);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Button2 (No) is the default, so a stray Enter does not delete. The record removed is
            // the user file's current record, not whatever is typed in the barcode box.
            if (MessageBox.Show("Delete barcode " + this.EnqUserFile.CurrUserRec.Barcode + " ?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                this.EnqUserFile.DeleteRecord();
                // After a delete, the form clears and waits for the next barcode, so no detail of
                // the deleted record and no Next or Previous state is left on screen.
                this.DoFormState(FormStates.ClearAll);
            }
        }

        /// <summary>
        /// When called off the UI thread, the method re-enters itself through Invoke. Invoke is
        /// synchronous, so the scanner callback waits until the lookup, including any message box,
        /// has finished.
        /// </summary>
        private void DoUpdate(string TheBarcode, string TheSymbology)
        {
            if (this.InvokeRequired)
            {
                base.Invoke(new UpdateDelegate(this.DoUpdate), new object[] { TheBarcode, TheSymbology });
            }
            else
            {
                // Scanned barcodes keep the symbology reported by the scanner, while typed ones
                // are looked up as "Unknown".
                this.textBoxBarcode.Text = TheBarcode;
                this.LookupBarcode(TheBarcode, TheSymbology);
            }
        }

        /// <summary>
        /// Only ClearAll touches the Next and Previous buttons; the other states leave them as the
        /// caller set them. In AskQuantity, moving focus to the quantity box fires the barcode
        /// box's LostFocus, which unhooks the scanner, so scans cannot arrive during quantity
        /// entry.
        /// </summary>
        private void DoFormState(FormStates State)
        {
            switch (State)
            {
                case FormStates.ClearAll:
                    this.ClearItemDetails();
                    this.labelNewQtyLabel.Visible = false;
                    this.textBoxQty.Visible = false;
                    this.textBoxQty.Text = "";
                    this.BtnChangeQty.Visible = false;
                    this.btnNext.Visible = false;
                    this.btnPrev.Visible = false;
                    this.textBoxBarcode.Enabled = true;
                    this.textBoxBarcode.Text = "";
                    this.textBoxBarcode.Focus();
                    return;

                // Focusing the barcode box here fires its GotFocus, which hooks the scanner again
                // for the next scan.
                case FormStates.ItemFoundAskBarcode:
                    this.DisplayItemDetails();
                    this.textBoxBarcode.Enabled = true;
                    this.textBoxBarcode.Text = "";
                    this.textBoxBarcode.Focus();
                    this.BtnChangeQty.Visible = true;
                    this.labelNewQtyLabel.Visible = false;
                    this.textBoxQty.Visible = false;
                    return;

                case FormStates.ItemNotFoundAskBarcode:
                    this.ClearItemDetails();
                    this.textBoxBarcode.Enabled = true;
                    this.textBoxBarcode.Text = "";
                    this.textBoxBarcode.Focus();
                    this.BtnChangeQty.Visible = false;
                    this.labelNewQtyLabel.Visible = false;
                    this.textBoxQty.Visible = false;
                    return;

                case FormStates.AskQuantity:
                    this.textBoxBarcode.Enabled = false;
                    this.BtnChangeQty.Visible = false;
                    this.labelNewQtyLabel.Visible = true;
                    this.textBoxQty.Visible = true;
                    this.textBoxQty.Text = "";
                    this.textBoxQty.Focus();
                    return;
            }
        }

        /// <summary>
        /// Moves forward through SeqSearchForNextBarcode from the current barcode, then redraws.
        /// Next stays enabled only if CheckForNextBarcode still reports one. Previous is enabled
        /// after any forward step.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            this.EnqUserFile.SeqSearchForNextBarcode(this.EnqUserFile.CurrUserRec.Barcode);
            this.DoFormState(FormStates.ItemFoundAskBarcode);
            if (this.EnqUserFile.CheckForNextBarcode(this.EnqUserFile.CurrUserRec.Barcode))
            {
                this.btnNext.Enabled = true;
            }
            else
            {
                this.btnNext.Enabled = false;
            }
            this.btnPrev.Enabled = true;
        }

        /// <summary>
        /// Mirror of btnNext_Click. Previous stays enabled only if CheckForPrevBarcode reports one,
        /// and Next is enabled after any backward step.
        /// </summary>
        private void btnPrev_Click(object sender, EventArgs e)
        {
            this.EnqUserFile.SeqSearchForPrevBarcode(this.EnqUserFile.CurrUserRec.Barcode);
            this.DoFormState(FormStates.ItemFoundAskBarcode);
            if (this.EnqUserFile.CheckForPrevBarcode(this.EnqUserFile.CurrUserRec.Barcode))
            {
                this.btnPrev.Enabled = true;
            }
            else
            {
                this.btnPrev.Enabled = false;
            }
            this.btnNext.Enabled = true;
        }

        /// <summary>
        /// Blanks every value. The PLU value labels and their captions are shown only when the PLU
        /// file is in use, so they stay hidden in user-file-only mode.
        /// </summary>
        private void ClearItemDetails()
        {
            this.labelBarcode.Text = "";
            this.labelQty.Text = "";
            this.labelDateTime.Text = "";
            this.labelRecCount.Text = "";
            this.labelDescription.Text = "";
            this.labelPrice.Text = "";
            this.labelSoH.Text = "";
            this.labelDescription.Visible = this.FUsePLUFile;
            this.labelPrice.Visible = this.FUsePLUFile;
            this.labelPriceLabel.Visible = this.FUsePLUFile;
            this.labelSoH.Visible = this.FUsePLUFile;
            this.labelSoHLabel.Visible = this.FUsePLUFile;
        }

        private void DisableScanner()
        {
            BLLaserScanner2.ScannerDisable();
            // Unsubscribing a handler that is not attached does nothing, so this is harmless when
            // called from Load, LostFocus and Closed in any order.
            BLLaserScanner2.Scanned -= new BLLaserScanner2.ScannedEventHandler(this.BLLaserScanner2_Scanned);
        }

        private void DisplayItemDetails()
        {
            this.labelBarcode.Text = this.EnqUserFile.CurrUserRec.Barcode.Trim();
            this.labelQty.Text = this.EnqUserFile.GetQtyString(this.FAllowFractions);
            this.labelDateTime.Text = this.EnqUserFile.CurrUserRec.DateTimeStr;
            // Shows a 1-based position. For example, CurrRecordNb 4 with RecordCount 10 displays
            // "5/10".
            this.labelRecCount.Text = string.Format("{0:d}/{1:d}", this.EnqUserFile.CurrRecordNb + 1, this.EnqUserFile.RecordCount);
            // The PLU file's current record must already be set, either by a successful
            // BinSearchForBarcode or by the "Item not on file" placeholder built by the callers.
            if (this.FUsePLUFile)
            {
                this.labelDescription.Text = this.EnqPLUFile.GetDescString();
                this.labelPrice.Text = this.EnqPLUFile.GetPriceString();
                this.labelSoH.Text = this.EnqPLUFile.GetSOHString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void EnableScanner()
        {
            // The handler is removed before it is added so that repeated GotFocus events leave
            // exactly one subscription. Otherwise each scan would call DoUpdate once per extra
            // subscription.
            BLLaserScanner2.Scanned -= new BLLaserScanner2.ScannedEventHandler(this.BLLaserScanner2_Scanned);
            BLLaserScanner2.Scanned += new BLLaserScanner2.ScannedEventHandler(this.BLLaserScanner2_Scanned);
            BLLaserScanner2.ScannerEnable();
        }

        private void FormEnquiry_Closed(object sender, EventArgs e)
        {
            this.DisableScanner();
        }

        /// <summary>
        /// KeyPreview is set, so these keys reach the form whatever control has focus. F3 and F4
        /// beep instead of moving when their button is disabled. Arrow keys navigate by record
        /// order, ignoring barcode.
        /// </summary>
        private void FormEnquiry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2)
            {
                this.DoFormState(FormStates.AskQuantity);
            }
            else if (e.KeyCode == Keys.F3)
            {
                if (this.btnPrev.Enabled)
                {
                    this.btnPrev_Click(sender, null);
                }
                else
                {
                    DeviceSpecific.BadBeep();
                }
            }
            else if (e.KeyCode == Keys.F4)
            {
                if (this.btnNext.Enabled)
                {
                    this.btnNext_Click(sender, null);
                }
                else
                {
                    DeviceSpecific.BadBeep();
                }
            }
            else if (e.KeyCode == Keys.F5)
            {
                if (this.buttonDelete.Enabled)
                {
                    this.buttonDelete_Click(sender, e);
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                this.pictureBoxFirst_Click(sender, e);
            }
            else if (e.KeyCode == Keys.Right)
            {
                this.pictureBoxLast_Click(sender, e);
            }
            else if (e.KeyCode == Keys.Up)
            {
                this.pictureBoxPrev_Click(sender, e);
            }
            else if (e.KeyCode == Keys.Down)
            {
                this.pictureBoxNext_Click(sender, e);
            }
        }

        /// <summary>
        /// Starts from an empty form and then, if the user file has any record, shows the last one.
        /// When the file is empty the form stays cleared.
        /// </summary>
        private void FormEnquiry_Load(object sender, EventArgs e)
        {
            this.DisableScanner();
            DeviceSpecific.KeyboardAlphaModeOff();
            this.DoFormState(FormStates.ClearAll);
            if (this.EnqUserFile.ReadLastRecord())
            {
                this.GetUserDataAndDisplay(this.EnqUserFile.CurrUserRec.Barcode);
            }
        }

        /// <summary>
        /// When the barcode is not in the PLU file, a blank PLU record carrying that barcode and
        /// "Item not on file" is displayed instead. ClearAll hides the Change Qty button, so it is
        /// shown again after the details are drawn.
        /// </summary>
        private void GetUserDataAndDisplay(string CurrBarcode)
        {
            if (this.FUsePLUFile && !this.EnqPLUFile.BinSearchForBarcode(CurrBarcode))
            {
                this.EnqPLUFile.InitCurrPLURec();
                this.EnqPLUFile.CurrPLURec.Barcode = CurrBarcode;
                this.EnqPLUFile.CurrPLURec.Description = "Item not on file";
            }
            this.DoFormState(FormStates.ClearAll);
            this.DisplayItemDetails();
            this.BtnChangeQty.Visible = true;
        }

        /// <summary>
        /// Builds a fixed 240 by 320 layout. textBoxQty and BtnChangeQty share the same location
        /// and size, and DoFormState shows only one of them at a time.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxBarcode = new TextBox();
            this.labelNewQtyLabel = new Label();
            this.textBoxQty = new TextBox();
            this.BtnChangeQty = new Button();
            this.labelRecCount = new Label();
            this.panel1 = new Panel();
            this.buttonClose = new Button();
            this.labelTitle = new Label();
            this.btnPrev = new Button();
            this.btnNext = new Button();
            this.label5 = new Label();
            this.labelQty = new Label();
            this.labelBarcode = new Label();
            this.labelDateTime = new Label();
            this.label1 = new Label();
            this.labelSoH = new Label();
            this.labelDescription = new Label();
            this.labelSoHLabel = new Label();
            this.labelPriceLabel = new Label();
            this.labelPrice = new Label();
            this.buttonDelete = new Button();
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            this.textBoxBarcode.Font = new Font("Tahoma", 14f, FontStyle.Regular);
            this.textBoxBarcode.Location = new Point(4, 0x1b);
            this.textBoxBarcode.MaxLength = 50;
            this.textBoxBarcode.Name = "textBoxBarcode";
            this.textBoxBarcode.Size = new Size(0xe8, 0x1d);
            this.textBoxBarcode.TabIndex = 2;
            this.textBoxBarcode.Text = "textBoxBarcode";
            this.textBoxBarcode.GotFocus += new EventHandler(this.textBoxBarcode_GotFocus);
            this.textBoxBarcode.LostFocus += new EventHandler(this.textBoxBarcode_LostFocus);
            this.textBoxBarcode.KeyDown += new KeyEventHandler(this.textBoxBarcode_KeyDown);
            this.textBoxBarcode.KeyPress += new KeyPressEventHandler(this.textBoxBarcode_KeyPress);
            this.labelNewQtyLabel.Location = new Point(0x39, 0x40);
            this.labelNewQtyLabel.Name = "labelNewQtyLabel";
            this.labelNewQtyLabel.Size = new Size(0x42, 20);
            this.labelNewQtyLabel.Text = "New Qty";
            this.labelNewQtyLabel.TextAlign = ContentAlignment.TopRight;
            this.textBoxQty.Font = new Font("Tahoma", 14f, FontStyle.Regular);
            this.textBoxQty.Location = new Point(0x7e, 0x3b);
            this.textBoxQty.MaxLength = 15;
            this.textBoxQty.Name = "textBoxQty";
            this.textBoxQty.Size = new Size(0x6d, 0x1d);
            this.textBoxQty.TabIndex = 12;
            this.textBoxQty.Text = "textBoxQty";
            this.textBoxQty.KeyDown += new KeyEventHandler(this.textBoxQty_KeyDown);
            this.textBoxQty.KeyPress += new KeyPressEventHandler(this.textBoxQty_KeyPress);
            this.BtnChangeQty.Font = new Font("Tahoma", 10f, FontStyle.Bold);
            this.BtnChangeQty.Location = new Point(0x7e, 0x3b);
            this.BtnChangeQty.Name = "BtnChangeQty";
            this.BtnChangeQty.Size = new Size(0x6d, 0x1d);
            this.BtnChangeQty.TabIndex = 0x17;
            this.BtnChangeQty.Text = "F2 Change Qty";
            this.BtnChangeQty.Click += new EventHandler(this.BtnChangeQty_Click);
            this.labelRecCount.Font = new Font("Tahoma", 12f, FontStyle.Regular);
            this.labelRecCount.Location = new Point(4, 290);
            this.labelRecCount.Name = "labelRecCount";
            this.labelRecCount.Size = new Size(0x96, 20);
            this.labelRecCount.Text = "labelRecCount";
            this.panel1.BackColor = SystemColors.Highlight;
            this.panel1.Controls.Add(this.buttonClose);
            this.panel1.Controls.Add(this.labelTitle);
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(240, 0x18);
            this.buttonClose.Font = new Font("Tahoma", 10f, FontStyle.Bold);
            this.buttonClose.Location = new Point(0xdb, 2);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(0x15, 20);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "X";
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            this.labelTitle.Font = new Font("Arial", 10f, FontStyle.Bold);
            this.labelTitle.ForeColor = SystemColors.ActiveCaptionText;
            this.labelTitle.Location = new Point(4, 4);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(0xac, 0x10);
            this.labelTitle.Text = "View Scanned Items";
            this.btnPrev.Font = new Font("Tahoma", 10f, FontStyle.Bold);
            this.btnPrev.Location = new Point(3, 0x100);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new Size(0x69, 0x1d);
            this.btnPrev.TabIndex = 0x39;
            this.btnPrev.Text = "F3  Previous";
            this.btnPrev.Click += new EventHandler(this.btnPrev_Click);
            this.btnNext.Font = new Font("Tahoma", 10f, FontStyle.Bold);
            this.btnNext.Location = new Point(0x7e, 0x100);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(0x6d, 0x1d);
            this.btnNext.TabIndex = 0x38;
            this.btnNext.Text = "F4  Next";
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.label5.Location = new Point(70, 0x7a);
            this.label5.Name = "label5";
            this.label5.Size = new Size(0x35, 20);
            this.label5.Text = "Qty";
            this.label5.TextAlign = ContentAlignment.TopRight;
            this.labelQty.BackColor = SystemColors.ControlLight;
            this.labelQty.Font = new Font("Tahoma", 14f, FontStyle.Regular);
            this.labelQty.Location = new Point(0x7e, 0x76);
            this.labelQty.Name = "labelQty";
            this.labelQty.Size = new Size(0x6d, 0x18);
            this.labelQty.Text = "labelQty";
            this.labelQty.TextAlign = ContentAlignment.TopRight;
            this.labelBarcode.BackColor = SystemColors.ControlLight;
            this.labelBarcode.Font = new Font("Tahoma", 14f, FontStyle.Regular);
            this.labelBarcode.Location = new Point(4, 0x5b);
            this.labelBarcode.Name = "labelBarcode";
            this.labelBarcode.Size = new Size(0xe8, 0x18);
            this.labelBarcode.Text = "labelBarcode";
            this.labelDateTime.BackColor = SystemColors.ControlLight;
            this.labelDateTime.Font = new Font("Tahoma", 12f, FontStyle.Regular);
            this.labelDateTime.Location = new Point(0x42, 0xe5);
            this.labelDateTime.Name = "labelDateTime";
            this.labelDateTime.Size = new Size(0xa9, 20);
            this.labelDateTime.Text = "label1";
            this.labelDateTime.TextAlign = ContentAlignment.TopRight;
            this.label1.Location = new Point(4, 0xe7);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x3a, 20);
            this.label1.Text = "Scanned";
            this.label1.TextAlign = ContentAlignment.TopRight;
            this.labelSoH.BackColor = SystemColors.ControlLight;
            this.labelSoH.Font = new Font("Tahoma", 12f, FontStyle.Regular);
            this.labelSoH.Location = new Point(0x7e, 0xca);
            this.labelSoH.Name = "labelSoH";
            this.labelSoH.Size = new Size(0x6d, 20);
            this.labelSoH.Text = "labelSoH";
            this.labelSoH.TextAlign = ContentAlignment.TopRight;
            this.labelDescription.BackColor = SystemColors.ControlLight;
            this.labelDescription.Font = new Font("Tahoma", 12f, FontStyle.Regular);
            this.labelDescription.Location = new Point(4, 0x91);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new Size(0xe8, 40);
            this.labelDescription.Text = "labelDescription";
            this.labelSoHLabel.Location = new Point(0x7e, 0xba);
            this.labelSoHLabel.Name = "labelSoHLabel";
            this.labelSoHLabel.Size = new Size(0x68, 20);
            this.labelSoHLabel.Text = "SoH Quantity";
            this.labelPriceLabel.Location = new Point(3, 0xba);
            this.labelPriceLabel.Name = "labelPriceLabel";
            this.labelPriceLabel.Size = new Size(0x68, 20);
            this.labelPriceLabel.Text = "Price";
            this.labelPrice.BackColor = SystemColors.ControlLight;
            this.labelPrice.Font = new Font("Tahoma", 12f, FontStyle.Regular);
            this.labelPrice.Location = new Point(4, 0xca);
            this.labelPrice.Name = "labelPrice";
            this.labelPrice.Size = new Size(0x6d, 20);
            this.labelPrice.Text = "labelPrice";
            this.labelPrice.TextAlign = ContentAlignment.TopRight;
            this.buttonDelete.Font = new Font("Tahoma", 10f, FontStyle.Bold);
            this.buttonDelete.Location = new Point(0x7e, 0x120);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new Size(0x6d, 0x1d);
            this.buttonDelete.TabIndex = 0x41;
            this.buttonDelete.Text = "F5 Delete";
            this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.AutoScroll = true;
            this.BackColor = Color.Aquamarine;
            base.ClientSize = new Size(240, 320);
            base.ControlBox = false;
            base.Controls.Add(this.buttonDelete);
            base.Controls.Add(this.labelSoH);
            base.Controls.Add(this.labelPrice);
            base.Controls.Add(this.labelPriceLabel);
            base.Controls.Add(this.labelSoHLabel);
            base.Controls.Add(this.labelDescription);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.labelDateTime);
            base.Controls.Add(this.btnPrev);
            base.Controls.Add(this.btnNext);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.labelQty);
            base.Controls.Add(this.labelBarcode);
            base.Controls.Add(this.panel1);
            base.Controls.Add(this.labelRecCount);
            base.Controls.Add(this.BtnChangeQty);
            base.Controls.Add(this.labelNewQtyLabel);
            base.Controls.Add(this.textBoxQty);
            base.Controls.Add(this.textBoxBarcode);
            base.FormBorderStyle = FormBorderStyle.None;
            base.KeyPreview = true;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormEnquiry";
            this.Text = "Scanned Item Enquiry";
            base.Load += new EventHandler(this.FormEnquiry_Load);
            base.Closed += new EventHandler(this.FormEnquiry_Closed);
            base.KeyDown += new KeyEventHandler(this.FormEnquiry_KeyDown);
            this.panel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Next and Previous are hidden first, so they reappear only if the barcode has more than
        /// one matching record.
        /// </summary>
        private void LookupBarcode(string barcodestr, string symbology)
        {
            this.btnNext.Visible = false;
            this.btnPrev.Visible = false;
            string barcode = string.Copy(barcodestr);
            // The adjusted barcode, not the raw input, is used for every later search and for the
            // not-found message.
            barcode = this.EnqUserFile.ManipulateBarcode(barcode, symbology);
            if (this.EnqUserFile.SeqSearchForFirstBarcode(barcode))
            {
                if (this.FUsePLUFile)
                {
                    if (!this.EnqPLUFile.BinSearchForBarcode(barcode))
                    {
                        this.EnqPLUFile.InitCurrPLURec();
                        this.EnqPLUFile.CurrPLURec.Barcode = barcode;
                        this.EnqPLUFile.CurrPLURec.Description = "Item not on file";
                    }
                }
                this.DoFormState(FormStates.ItemFoundAskBarcode);
                // If matches exist both before and after, the second block runs last and wins,
                // leaving Next disabled and Previous enabled. If neither check succeeds, both
                // buttons stay hidden.
                if (this.EnqUserFile.CheckForNextBarcode(barcode))
                {
                    this.btnNext.Visible = true;
                    this.btnNext.Enabled = true;
                    this.btnPrev.Visible = true;
                    this.btnPrev.Enabled = false;
                }
                if (this.EnqUserFile.CheckForPrevBarcode(barcode))
                {
                    this.btnNext.Visible = true;
                    this.btnNext.Enabled = false;
                    this.btnPrev.Visible = true;
                    this.btnPrev.Enabled = true;
                }
            }
            else
            {
                // On no match, the form beeps and shows a message, then clears the details and
                // waits for another barcode.
                DeviceSpecific.BadBeep();
                MessageBox.Show("Item has not been scanned\n\n" + barcode.Trim(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                this.DoFormState(FormStates.ItemNotFoundAskBarcode);
            }
        }

        /// <summary>
        /// In the shown code these four handlers run only from the arrow keys in
        /// FormEnquiry_KeyDown. When a read fails, for example past either end of the file, the
        /// display is left unchanged.
        /// </summary>
        private void pictureBoxFirst_Click(object sender, EventArgs e)
        {
            if (this.EnqUserFile.ReadFirstRecord())
            {
                this.GetUserDataAndDisplay(this.EnqUserFile.CurrUserRec.Barcode);
            }
        }

        private void pictureBoxLast_Click(object sender, EventArgs e)
        {
            if (this.EnqUserFile.ReadLastRecord())
            {
                this.GetUserDataAndDisplay(this.EnqUserFile.CurrUserRec.Barcode);
            }
        }

        private void pictureBoxNext_Click(object sender, EventArgs e)
        {
            if (this.EnqUserFile.ReadNextRecord())
            {
                this.GetUserDataAndDisplay(this.EnqUserFile.CurrUserRec.Barcode);
            }
        }

        private void pictureBoxPrev_Click(object sender, EventArgs e)
        {
            if (this.EnqUserFile.ReadPrevRecord())
            {
                this.GetUserDataAndDisplay(this.EnqUserFile.CurrUserRec.Barcode);
            }
        }

        private void textBoxBarcode_GotFocus(object sender, EventArgs e)
        {
            this.EnableScanner();
        }

        private void textBoxBarcode_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the whole form from the barcode box. Enter on an empty box is ignored.
            if (e.KeyCode == Keys.Escape)
            {
                base.Close();
            }
            else if (e.KeyCode == Keys.Return)
            {
                if (this.textBoxBarcode.Text.Length != 0)
                {
                    this.LookupBarcode(this.textBoxBarcode.Text, "Unknown");
                }
            }
        }

        private void textBoxBarcode_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marks the carriage return as handled so Enter is not processed as text input; the
            // lookup itself runs from KeyDown.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
            }
        }

        private void textBoxBarcode_LostFocus(object sender, EventArgs e)
        {
            this.DisableScanner();
        }

        private void textBoxQty_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape abandons the new quantity without saving and returns to the item view.
            if (e.KeyCode == Keys.Escape)
            {
                this.DoFormState(FormStates.ItemFoundAskBarcode);
            }
            else if (e.KeyCode == Keys.Return)
            {
                // On failure, UpdateUserRecord has already reset the form to AskQuantity with an
                // empty box.
                if ((this.textBoxQty.Text.Length != 0) && this.UpdateUserRecord())
                {
                    this.DoFormState(FormStates.ItemFoundAskBarcode);
                }
            }
        }

        private void textBoxQty_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The entered value is rounded to three decimals by formatting and reparsing; for example,
        /// "2.34567" becomes " 2.346" and then 2.346. When fractions are not allowed, the raw text
        /// must also pass int.Parse, so "2.0" is rejected. The record is changed by the difference
        /// from its stored quantity: stored 5 and entered 8 adds 3.
        /// </summary>
        private bool UpdateUserRecord()
        {
            try
            {
                string s = string.Format("{0,9:f3}", double.Parse(this.textBoxQty.Text));
                this.QtyEntered = double.Parse(s);
            }
            catch
            {
                MessageBox.Show("Invalid Quantity", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                this.DoFormState(FormStates.AskQuantity);
                return false;
            }
            if (!this.FAllowFractions)
            {
                try
                {
                    int.Parse(this.textBoxQty.Text);
                    this.QtyEntered = double.Parse(this.textBoxQty.Text);
                }
                catch
                {
                    MessageBox.Show("Invalid Quantity - Must be an integer value", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    this.DoFormState(FormStates.AskQuantity);
                    return false;
                }
            }
            this.EnqUserFile.AddToExistingRecord(this.QtyEntered - this.EnqUserFile.CurrUserRec.Quantity);
            return true;
        }

        /// <summary>
        /// Numbered from 1; DoFormState ignores any value not listed here.
        /// </summary>
        private enum FormStates
        {
            ClearAll = 1,
            ItemFoundAskBarcode = 2,
            ItemNotFoundAskBarcode = 3,
            AskQuantity = 4,

        }

        /// <summary>
        /// Matches DoUpdate's signature so that DoUpdate can pass itself to Invoke.
        /// </summary>
        private delegate void UpdateDelegate(string TheBarcode, string TheSymbology);

        private TextBox textBoxBarcode;
        private TextBox textBoxQty;
        private Button BtnChangeQty;
        private Panel panel1;
        private Button buttonClose;
        private Button btnPrev;
        private Button btnNext;
        /// <summary>
        /// Its current record is the one displayed, edited and deleted, and it is moved by
        /// searches, reads and Next and Previous.
        /// </summary>
        private UserFile EnqUserFile;
        private PLUFile EnqPLUFile;
        /// <summary>
        /// Flags fixed at construction: fractional quantities allowed, and PLU details looked up
        /// and shown.
        /// </summary>
        private bool FAllowFractions;
        private bool FUsePLUFile;
        private Button buttonDelete;

    }
}
