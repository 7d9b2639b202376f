/*
 * Applies a light color scheme, fonts and owner-drawn rendering to a form's named controls, and
 * also offers helpers for grids, tab titles, font scaling and label widths. ApplyTheme runs ten
 * steps in a fixed order, each through RunStep, so one failing step does not stop the rest. Each
 * step finds its controls by name anywhere in the form and skips any that are missing or of
 * another type. Handlers for drawing and painting are removed before they are added, so repeat
 * calls don't stack them. ScaleFonts keeps state across calls in two weak tables so that rescaling
 * starts from a remembered font.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Strings;

namespace App.Icons
{
  internal static class FormTheme
  {
    private const string FontFamilyName = "Segoe UI";
    public static readonly Color BaseBackground = Color.White;
    public static readonly Color AltBackground = Color.FromArgb(247, 248, 250);
    public static readonly Color BorderColor = Color.FromArgb(227, 230, 234);
    public static readonly Color PrimaryTextColor = Color.FromArgb(28, 34, 40);
    public static readonly Color SecondaryTextColor = Color.FromArgb(96, 104, 112);
    public static readonly Color MutedTextColor = Color.FromArgb(150, 158, 166);
    /// <summary>
    /// Read once, when the type is initialized, so later changes to AppInfo.AccentColor do not
    /// reach this field.
    /// </summary>
    public static readonly Color AccentColor = AppInfo.AccentColor;
    public static readonly Color DarkAccentColor = Color.FromArgb(40, 84, 124);
    public static readonly Color SelectionColor = Color.FromArgb(232, 241, 251);
    /// <summary>
    /// Used by ToolStripStep only when the sampled toolbar image is judged dark.
    /// </summary>
    private static readonly Color StripBackground = Color.FromArgb(250, 251, 252);
    private static readonly Color StripBorderColor = Color.FromArgb(226, 230, 235);
    /// <summary>
    /// Keyed weakly by control, so entries don't keep disposed controls alive. This table holds the
    /// font that ScaleFonts scaled from, paired with the font it produced in ScaledFonts.
    /// </summary>
    private static readonly ConditionalWeakTable<Control, Font> OriginalFonts = new ConditionalWeakTable<Control, Font>();
    private static readonly ConditionalWeakTable<Control, Font> ScaledFonts = new ConditionalWeakTable<Control, Font>();

    /// <summary>
    /// Step order matters: TreeToolbarStep needs the tree view and GridStep runs before
    /// WizardButtonStep. ListBoxStep runs last, so its item height replaces the one
    /// TabsAndInputsStep sets. A null form does nothing.
    /// </summary>
    public static void ApplyTheme(Form form)
    {
      if (form == null)
        return;
      FormTheme.RunStep(form, FormTheme.MainLayoutStep);
      FormTheme.RunStep(form, FormTheme.TreeViewStep);
      FormTheme.RunStep(form, FormTheme.GridStep);
      FormTheme.RunStep(form, FormTheme.LabelsStep);
      FormTheme.RunStep(form, FormTheme.TabsAndInputsStep);
      FormTheme.RunStep(form, FormTheme.TextBoxesStep);
      FormTheme.RunStep(form, FormTheme.ToolStripStep);
      FormTheme.RunStep(form, FormTheme.TreeToolbarStep);
      FormTheme.RunStep(form, FormTheme.WizardButtonStep);
      FormTheme.RunStep(form, FormTheme.ListBoxStep);
    }

    /// <summary>
    /// Any exception thrown by the step is swallowed, so a missing or odd control in one step
    /// leaves the later steps to run.
    /// </summary>
    private static void RunStep(Form t, Action<Form> u)
    {
      try
      {
        u(t);
      }
      catch
      {
      }
    }

    private static Control FindControl(Form t, string u)
    {
      // Searches all descendants, not just direct children, and takes the first match in the order
      // the framework returns; with no match it returns null.
      Control[] control = t.Controls.Find(u, true);
      return control == null || control.Length == 0 ? null : control[0];
    }

    /// <summary>
    /// Builds a new Font on every call. The family comes from StringTable.aAS(), not from the
    /// FontFamilyName constant.
    /// </summary>
    private static Font CreateFont(float t, FontStyle u) => new Font(StringTable.aAS(), t, u, GraphicsUnit.Point, (byte) 0);

    private static void MainLayoutStep(Form form)
    {
      form.BackColor = FormTheme.BaseBackground;
      // The splitter is one pixel wide and the container's background is BorderColor, so the gap
      // between the two panels shows as a thin border line.
      if (FormTheme.FindControl(form, StringTable.aDy()) is SplitContainer container)
      {
        container.BackColor = FormTheme.BorderColor;
        container.Panel1.BackColor = FormTheme.BaseBackground;
        container.Panel2.BackColor = FormTheme.BaseBackground;
        container.SplitterWidth = 1;
      }
      Control descendant2 = FormTheme.FindControl(form, StringTable.adK());
      if (descendant2 != null)
        descendant2.BackColor = FormTheme.BaseBackground;
      if (!(FormTheme.FindControl(form, StringTable.adm()) is Control control))
        return;
      control.BackColor = FormTheme.BaseBackground;
    }

    private static void TreeViewStep(Form form)
    {
      // When the tree view is missing, the step returns early, so the control named by adL is only
      // styled when the tree exists.
      if (!(FormTheme.FindControl(form, StringTable.aDZ()) is TreeView descendant1))
        return;
      descendant1.BackColor = FormTheme.BaseBackground;
      descendant1.ForeColor = FormTheme.PrimaryTextColor;
      descendant1.Font = FormTheme.CreateFont(9f, FontStyle.Regular);
      descendant1.LineColor = FormTheme.BorderColor;
      descendant1.ItemHeight = 24;
      descendant1.Indent = 20;
      // Tree lines are hidden and full-row selection is on. HideSelection false keeps the selected
      // node highlighted when the tree loses focus.
      descendant1.ShowLines = false;
      descendant1.FullRowSelect = true;
      descendant1.HotTracking = true;
      descendant1.HideSelection = false;
      if (!(FormTheme.FindControl(form, StringTable.adL()) is Control descendant2))
        return;
      descendant2.ForeColor = FormTheme.SecondaryTextColor;
      descendant2.Font = FormTheme.CreateFont(8.25f, FontStyle.Regular);
    }

    /// <summary>
    /// The "as" cast passes null when the control is missing or is not a grid, and
    /// StyleDataGridView then returns at once.
    /// </summary>
    private static void GridStep(Form form) => FormTheme.StyleDataGridView(FormTheme.FindControl(form, StringTable.adN()) as DataGridView);

    public static void StyleDataGridView(DataGridView dataGridView)
    {
      if (dataGridView == null)
        return;
      dataGridView.BackgroundColor = FormTheme.BaseBackground;
      dataGridView.BorderStyle = BorderStyle.None;
      dataGridView.GridColor = FormTheme.BorderColor;
      dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
      dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
      dataGridView.RowHeadersVisible = false;
      dataGridView.AllowUserToResizeRows = false;
      // Without this, the header cell style's colors would be ignored in favor of the system's
      // visual styles.
      dataGridView.EnableHeadersVisualStyles = false;
      dataGridView.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
      {
        BackColor = FormTheme.AltBackground,
        ForeColor = FormTheme.SecondaryTextColor,
        SelectionBackColor = FormTheme.AltBackground,
        SelectionForeColor = FormTheme.SecondaryTextColor,
        Font = FormTheme.CreateFont(9f, FontStyle.Regular),
        Padding = new Padding(6, 0, 6, 0),
        Alignment = DataGridViewContentAlignment.MiddleLeft
      };
      dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      dataGridView.ColumnHeadersHeight = 32;
      DataGridViewCellStyle cellStyle = new DataGridViewCellStyle
      {
        BackColor = FormTheme.BaseBackground,
        ForeColor = FormTheme.PrimaryTextColor,
        SelectionBackColor = FormTheme.SelectionColor,
        SelectionForeColor = FormTheme.PrimaryTextColor,
        Font = FormTheme.CreateFont(9f, FontStyle.Regular),
        Padding = new Padding(6, 0, 6, 0)
      };
      dataGridView.DefaultCellStyle = cellStyle;
      // The alternating style is a clone of the default one, so alternate rows look the same as
      // other rows instead of keeping any earlier alternating colors.
      dataGridView.AlternatingRowsDefaultCellStyle = cellStyle.Clone();
      // RowTemplate only affects rows added later, so the loop below also resizes the rows that
      // already exist.
      dataGridView.RowTemplate.Height = 26;
      foreach (DataGridViewRow row in dataGridView.Rows)
        row.Height = 26;
    }

    private static void LabelsStep(Form form)
    {
      if (FormTheme.FindControl(form, StringTable.adn()) is Control control)
        control.BackColor = FormTheme.AltBackground;
      // The first group of five names gets secondary text color. The second group gets primary
      // text color. Both get a transparent background and a 9-point regular font.
      string[] strArray = new string[5]
      {
        StringTable.adP(),
        StringTable.adX(),
        StringTable.adr(),
        StringTable.aCn(),
        StringTable.adO()
      };
      for (int index = 0; index < strArray.Length; ++index)
      {
        if (FormTheme.FindControl(form, strArray[index]) is Control descendant)
        {
          descendant.BackColor = Color.Transparent;
          descendant.ForeColor = FormTheme.SecondaryTextColor;
          descendant.Font = FormTheme.CreateFont(9f, FontStyle.Regular);
        }
      }
      string[] strArray1 = new string[5]
      {
        StringTable.adz(),
        StringTable.adZ(),
        StringTable.ady(),
        StringTable.aCo(),
        StringTable.adY()
      };
      for (int index = 0; index < strArray1.Length; ++index)
      {
        if (FormTheme.FindControl(form, strArray1[index]) is Control descendant)
        {
          descendant.BackColor = Color.Transparent;
          descendant.ForeColor = FormTheme.PrimaryTextColor;
          descendant.Font = FormTheme.CreateFont(9f, FontStyle.Regular);
        }
      }
    }

    private static void TabsAndInputsStep(Form form)
    {
      if (FormTheme.FindControl(form, StringTable.ads()) is TabControl tabControl)
      {
        tabControl.Font = FormTheme.CreateFont(9f, FontStyle.Regular);
        foreach (TabPage tabPage in tabControl.TabPages)
        {
          tabPage.BackColor = FormTheme.BaseBackground;
          tabPage.UseVisualStyleBackColor = false;
        }
        // Owner-drawn, fixed-size tabs of 150 by 30 pixels are painted by DrawTabItem. The handler
        // is removed before it is added, so applying the theme twice still paints each tab once.
        tabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
        tabControl.SizeMode = TabSizeMode.Fixed;
        tabControl.ItemSize = new Size(150, 30);
        tabControl.Padding = new Point(0, 0);
        tabControl.DrawItem -= new DrawItemEventHandler(FormTheme.DrawTabItem);
        tabControl.DrawItem += new DrawItemEventHandler(FormTheme.DrawTabItem);
      }
      ListBox descendant1 = FormTheme.FindControl(form, StringTable.acp()) as ListBox;
      if (descendant1 != null)
      {
        descendant1.BackColor = FormTheme.BaseBackground;
        descendant1.ForeColor = FormTheme.PrimaryTextColor;
        descendant1.Font = FormTheme.CreateFont(9f, FontStyle.Regular);
        descendant1.BorderStyle = BorderStyle.None;
        descendant1.ItemHeight = 20;
      }
      // Both text boxes below are given preset text in the muted color and a large 15-point font,
      // which overwrites whatever text they held before.
      if (FormTheme.FindControl(form, StringTable.adt()) is TextBox textBox1)
      {
        textBox1.Text = StringTable.aLB();
        textBox1.ForeColor = FormTheme.MutedTextColor;
        textBox1.BackColor = FormTheme.BaseBackground;
        textBox1.BorderStyle = BorderStyle.None;
        textBox1.Font = FormTheme.CreateFont(15f, FontStyle.Regular);
      }
      if (!(FormTheme.FindControl(form, StringTable.adv()) is TextBox textBox2))
        return;
      textBox2.Text = StringTable.aLb();
      textBox2.ForeColor = FormTheme.MutedTextColor;
      textBox2.BackColor = FormTheme.BaseBackground;
      textBox2.BorderStyle = BorderStyle.None;
      textBox2.Font = FormTheme.CreateFont(15f, FontStyle.Regular);
    }

    internal static void DrawTabItem(object t, DrawItemEventArgs u)
    {
      try
      {
        // Events for indexes outside the tab page range, or from a sender that is not a
        // TabControl, are ignored.
        if (!(t is TabControl tabControl) || u.Index < 0 || u.Index >= tabControl.TabPages.Count)
          return;
        bool flag = u.Index == tabControl.SelectedIndex;
        Rectangle bounds = u.Bounds;
        // The selected tab is filled with the base background and the other tabs with the
        // alternate one. Every tab then gets a one-pixel border line along its bottom edge.
        using (SolidBrush solidBrush = new SolidBrush(flag ? FormTheme.BaseBackground : FormTheme.AltBackground))
          u.Graphics.FillRectangle(solidBrush, bounds);
        using (Pen pen = new Pen(FormTheme.BorderColor))
          u.Graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
        if (flag)
        {
          // A three-pixel accent bar over the bottom edge marks the selected tab.
          using (SolidBrush solidBrush = new SolidBrush(FormTheme.AccentColor))
            u.Graphics.FillRectangle(solidBrush, bounds.Left, bounds.Bottom - 3, bounds.Width, 3);
        }
        TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
        // A bold font is used for the selected tab and a regular one for the others. It is created
        // and disposed on each draw, so no font is kept between paints.
        using (Font font = new Font(StringTable.aAS(), 9f, flag ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point, (byte) 0))
          TextRenderer.DrawText(u.Graphics, tabControl.TabPages[u.Index].Text, font, bounds, flag ? FormTheme.PrimaryTextColor : FormTheme.SecondaryTextColor, flags);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Only the first tab page whose Name equals adV() is changed. Zero or a negative count
    /// restores the text from acp(); a count of 5 gives aLC() + "5" + Cu().
    /// </summary>
    public static void SetTabTitleCount(Form n, int count)
    {
      try
      {
        if (!(FormTheme.FindControl(n, StringTable.ads()) is TabControl tabControl))
          return;
        foreach (TabPage tabPage in tabControl.TabPages)
        {
          if (tabPage.Name == StringTable.adV())
          {
            tabPage.Text = count <= 0 ? StringTable.acp() : StringTable.aLC() + count.ToString() + StringTable.Cu();
            // Invalidate makes the owner-drawn tab strip repaint with the new title.
            tabControl.Invalidate();
            break;
          }
        }
      }
      catch
      {
      }
    }

    private static void ListBoxStep(Form n)
    {
      if (!(FormTheme.FindControl(n, StringTable.acp()) is ListBox listBox))
        return;
      listBox.BackColor = FormTheme.BaseBackground;
      listBox.ForeColor = FormTheme.PrimaryTextColor;
      listBox.BorderStyle = BorderStyle.None;
      listBox.IntegralHeight = false;
      // Item height is the measured text height raised to at least 16, plus 8. A measured height
      // of 15 gives 24, and 20 gives 28.
      int num = TextRenderer.MeasureText(StringTable.aj(), listBox.Font).Height;
      int val1 = (num > 16 ? num : 16) + 8;
      if (val1 < 22)
        val1 = 22;
      listBox.ItemHeight = val1;
      // Fixed-height owner drawing hands every item to DrawListBoxItem. Unhooking before hooking
      // avoids duplicate handlers on repeat calls.
      listBox.DrawMode = DrawMode.OwnerDrawFixed;
      listBox.DrawItem -= new DrawItemEventHandler(FormTheme.DrawListBoxItem);
      listBox.DrawItem += new DrawItemEventHandler(FormTheme.DrawListBoxItem);
      listBox.Invalidate();
    }

    private static void DrawListBoxItem(object t, DrawItemEventArgs u)
    {
      if (!(t is ListBox listBox))
        return;
      try
      {
        // The background is filled before the index check, so an event with index -1, such as for
        // an empty list, still clears its area.
        using (SolidBrush solidBrush = new SolidBrush((u.State & DrawItemState.Selected) == DrawItemState.Selected ? FormTheme.SelectionColor : FormTheme.BaseBackground))
          u.Graphics.FillRectangle(solidBrush, u.Bounds);
        if (u.Index < 0 || u.Index >= listBox.Items.Count)
          return;
        object obj = listBox.Items[u.Index];
        string str = obj == null ? string.Empty : obj.ToString();
        int num1 = 16;
        // With bounds at Left 0, Width 200 and Height 24, the 16-pixel icon is drawn at x 8, 4
        // pixels down from the top. The text rectangle then starts at x 32 and is 200 - 8 - 16 -
        // 16 = 160 wide.
        int num2 = u.Bounds.Left + 8;
        // A null bitmap only skips the icon; the text keeps its place, leaving the icon gap empty.
        Bitmap bitmap = IconCatalog.GetIcon(str);
        if (bitmap != null)
          u.Graphics.DrawImage(bitmap, num2, u.Bounds.Top + (u.Bounds.Height - num1) / 2, num1, num1);
        Rectangle bounds = new Rectangle(num2 + num1 + 8, u.Bounds.Top, u.Bounds.Width - (num2 - u.Bounds.Left) - num1 - 16, u.Bounds.Height);
        // NoPrefix shows an ampersand literally instead of treating it as a mnemonic marker.
        TextRenderer.DrawText(u.Graphics, str, u.Font, bounds, FormTheme.PrimaryTextColor, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
      }
      catch
      {
        // If styled drawing throws, the item text is drawn plainly in the event's own fore color.
        // A second failure is swallowed.
        try
        {
          if (u.Index < 0 || u.Index >= listBox.Items.Count)
            return;
          TextRenderer.DrawText(u.Graphics, listBox.Items[u.Index].ToString(), u.Font, u.Bounds, u.ForeColor);
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// One control gets the alternate background, two borderless text boxes get secondary text on
    /// the alternate background, and the control named by aDY gets only the 9-point font.
    /// </summary>
    private static void TextBoxesStep(Form t)
    {
      if (FormTheme.FindControl(t, StringTable.adQ()) is Control control)
        control.BackColor = FormTheme.AltBackground;
      string[] strArray = new string[2]
      {
        StringTable.adR(),
        StringTable.adw()
      };
      for (int index = 0; index < strArray.Length; ++index)
      {
        if (FormTheme.FindControl(t, strArray[index]) is TextBox textBox)
        {
          textBox.BackColor = FormTheme.AltBackground;
          textBox.ForeColor = FormTheme.SecondaryTextColor;
          textBox.BorderStyle = BorderStyle.None;
          textBox.Font = FormTheme.CreateFont(9f, FontStyle.Regular);
        }
      }
      if (!(FormTheme.FindControl(t, StringTable.aDY()) is Control control1))
        return;
      control1.Font = FormTheme.CreateFont(9f, FontStyle.Regular);
    }

    public static void FitGridColumns(DataGridView dataGridView)
    {
      try
      {
        if (dataGridView == null || dataGridView.Columns.Count == 0)
          return;
        // Grid-level auto-sizing is switched off so that the fixed widths set per column below are
        // kept.
        dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        string[] strArray = new string[2]
        {
          StringTable.Cg(),
          StringTable.oX()
        };
        DataGridViewColumn gridViewColumn = null;
        // The fill column is the first of the two names Cg() and oX() that exists in the grid. If
        // neither exists, the last column is used.
        for (int index = 0; index < strArray.Length && gridViewColumn == null; ++index)
        {
          if (dataGridView.Columns.Contains(strArray[index]))
            gridViewColumn = dataGridView.Columns[strArray[index]];
        }
        if (gridViewColumn == null)
          gridViewColumn = dataGridView.Columns[dataGridView.Columns.Count - 1];
        foreach (DataGridViewColumn column in dataGridView.Columns)
        {
          column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
          column.SortMode = DataGridViewColumnSortMode.NotSortable;
          // The width is the larger of the value from GetColumnWidth and the header text width
          // plus 20. For example, a header measuring 140 pixels gives 160, beating a default of
          // 150.
          int num = FormTheme.GetColumnWidth(column.Name);
          try
          {
            // The header font is measured when the header style has one; otherwise the grid's own
            // font is used. A failed measurement leaves the value from GetColumnWidth.
            Font font = dataGridView.ColumnHeadersDefaultCellStyle != null && dataGridView.ColumnHeadersDefaultCellStyle.Font != null ? dataGridView.ColumnHeadersDefaultCellStyle.Font : dataGridView.Font;
            int width = TextRenderer.MeasureText(column.HeaderText, font).Width + 20;
            if (width > num)
              num = width;
          }
          catch
          {
          }
          column.Width = num;
          if (column.Name == StringTable.acj())
          {
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
          }
          else if (column.Name == StringTable.acp())
          {
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
          }
        }
        // The fill column takes up any leftover width but never shrinks below 200 pixels.
        gridViewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        gridViewColumn.FillWeight = 100f;
        gridViewColumn.MinimumWidth = 200;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Maps a column name to its preferred pixel width. The switch on length, and on the first
    /// letter for four-letter names, narrows which table string is compared. A name with no match,
    /// including null, gets 150.
    /// </summary>
    private static int GetColumnWidth(string t)
    {
      if (t != null)
      {
        switch (t.Length)
        {
          case 3:
            if (t == StringTable.acj())
              return 56;
            break;
          case 4:
            if (t[0] == 'D')
            {
              if (t == StringTable.acK())
                return 165;
            }
            else if (t[0] == 'F')
            {
              if (t == StringTable.Cq())
                return 190;
            }
            break;
          case 5:
            if (t == StringTable.acL())
              return 230;
            break;
          case 7:
            if (t == StringTable.ack())
              return 170;
            break;
          case 8:
            if (t == StringTable.CB())
              return 150;
            break;
          case 10:
            if (t == StringTable.acq())
              return 200;
            break;
          case 11:
            if (t == StringTable.acp())
              return 34;
            break;
          case 14:
            if (t == StringTable.acl())
              return 180;
            break;
          case 15:
            if (t == StringTable.Pa())
              return 200;
            break;
        }
      }
      return 150;
    }

    private static void TreeToolbarStep(Form t)
    {
      // The panel is added to the tree view's parent. If a TreeSearchPanel is already among the
      // parent's children, nothing is added, so repeat calls do not make a second panel.
      if (!(FormTheme.FindControl(t, StringTable.aDZ()) is TreeView ctrlOrParent) || ctrlOrParent.Parent == null)
        return;
      for (int index = 0; index < ctrlOrParent.Parent.Controls.Count; ++index)
      {
        if (ctrlOrParent.Parent.Controls[index] is TreeSearchPanel)
          return;
      }
      TreeSearchPanel searchPanel = new TreeSearchPanel(ctrlOrParent);
      searchPanel.Name = StringTable.aLc();
      // For a QuadeRio.Wizard form, the panel's ExpandRequested event is routed to the form's
      // UpdateSummary.
      if (t is QuadeRio.Wizard handler)
        searchPanel.ExpandRequested += new EventHandler(handler.UpdateSummary);
      ctrlOrParent.Parent.Controls.Add(searchPanel);
      // After the panel is added, the tree is moved to the front of its parent's z-order.
      ctrlOrParent.BringToFront();
    }

    /// <summary>
    /// Runs only for a QuadeRio.Wizard form that has the grid with a parent. A ProgressPanel is
    /// added beside the grid once and registered with the wizard through SetListener.
    /// </summary>
    private static void WizardButtonStep(Form t)
    {
      QuadeRio.Wizard wizard = t as QuadeRio.Wizard;
      DataGridView dataGridView = FormTheme.FindControl(t, StringTable.adN()) as DataGridView;
      if (wizard == null || dataGridView == null || dataGridView.Parent == null)
        return;
      for (int index = 0; index < dataGridView.Parent.Controls.Count; ++index)
      {
        if (dataGridView.Parent.Controls[index] is ProgressPanel)
          return;
      }
      // The "as" cast passes null to the panel when the control named by adq is missing or is not
      // a Button.
      ProgressPanel progressPanel = new ProgressPanel(FormTheme.FindControl(t, StringTable.adq()) as Button);
      progressPanel.Name = StringTable.aLD();
      dataGridView.Parent.Controls.Add(progressPanel);
      dataGridView.BringToFront();
      wizard.SetListener(progressPanel);
    }

    private static void ToolStripStep(Form t)
    {
      if (!(FormTheme.FindControl(t, StringTable.aEA()) is ToolStrip ctrlOrParent))
        return;
      // Icon size follows the strip's image scaling height, falling back to 50 when that height is
      // zero or negative.
      int height = ctrlOrParent.ImageScalingSize.Height;
      if (height <= 0)
        height = 50;
      // The label margin is 30 percent of the icon height, but never under 10 pixels. A height of
      // 32 gives 9.6, which rounds to 10; a height of 50 gives 15.
      int val1 = (int) Math.Round((double) (height * 0.3f));
      if (val1 < 10)
        val1 = 10;
      bool flag = FormTheme.IsDarkToolStrip(ctrlOrParent);
      // The icon theme is assigned before the seven icon calls below. Each SetItemImage call skips
      // a null bitmap or a missing item.
      IconRenderer.Theme = flag ? IconRenderer.IconTheme.Dark : IconRenderer.IconTheme.Light;
      FormTheme.SetItemImage(ctrlOrParent, StringTable.aEB(), IconRenderer.FileIcon(height));
      FormTheme.SetItemImage(ctrlOrParent, StringTable.aEE(), IconRenderer.FolderIcon(height));
      FormTheme.SetItemImage(ctrlOrParent, StringTable.aEG(), IconRenderer.ChevronIcon(height));
      FormTheme.SetItemImage(ctrlOrParent, StringTable.aEh(), IconRenderer.InfoIcon(height));
      FormTheme.SetItemImage(ctrlOrParent, StringTable.aEJ(), IconRenderer.BracesIcon(height));
      FormTheme.SetItemImage(ctrlOrParent, StringTable.aEk(), IconRenderer.SearchIcon(height));
      FormTheme.SetItemImage(ctrlOrParent, StringTable.aCx(), IconRenderer.ReportIcon(height));
      try
      {
        // When the sampled image is dark, the strip uses a light background, dark label text and a
        // bottom border line. Otherwise it uses the accent background and white label text.
        ctrlOrParent.BackColor = flag ? FormTheme.StripBackground : AppInfo.AccentColor;
        Color colorX = flag ? FormTheme.PrimaryTextColor : Color.White;
        foreach (ToolStripItem toolStripItem in ctrlOrParent.Items)
        {
          try
          {
            if (toolStripItem is ToolStripLabel && !string.IsNullOrEmpty(toolStripItem.Text))
              toolStripItem.ForeColor = colorX;
          }
          catch
          {
          }
        }
        // The border handler is always removed first, then added back only for the dark case, so a
        // later light result leaves no border drawn.
        ctrlOrParent.Paint -= new PaintEventHandler(FormTheme.DrawStripBorder);
        if (flag)
          ctrlOrParent.Paint += new PaintEventHandler(FormTheme.DrawStripBorder);
        foreach (ToolStripItem toolStripItem in ctrlOrParent.Items)
        {
          try
          {
            // Only labels with text get new left and right margins; their top and bottom margins
            // are kept.
            if (toolStripItem is ToolStripLabel)
            {
              if (!string.IsNullOrEmpty(toolStripItem.Text))
                toolStripItem.Margin = new Padding(val1, toolStripItem.Margin.Top, val1, toolStripItem.Margin.Bottom);
            }
          }
          catch
          {
          }
        }
      }
      catch
      {
      }
    }

    private static void DrawStripBorder(object sender, PaintEventArgs e)
    {
      try
      {
        if (!(sender is Control control))
          return;
        using (Pen pen = new Pen(FormTheme.StripBorderColor))
          e.Graphics.DrawLine(pen, 0, control.Height - 1, control.Width, control.Height - 1);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Decides darkness from the image of the item named by aED. A missing item, or an image that
    /// is not a Bitmap, counts as not dark, and so does any exception.
    /// </summary>
    private static bool IsDarkToolStrip(ToolStrip t)
    {
      try
      {
        ToolStripItem[] toolStripItemArray = t.Items.Find(StringTable.aED(), false);
        if (toolStripItemArray == null || toolStripItemArray.Length == 0 || !(toolStripItemArray[0].Image is Bitmap image))
          return false;
        double num1 = 0.0;
        int num2 = 0;
        // Samples every fourth pixel in each direction and skips pixels with alpha below 60. The
        // brightness of each kept pixel is weighted as 0.299 R + 0.587 G + 0.114 B.
        for (int y = 0; y < image.Height; y += 4)
        {
          for (int x = 0; x < image.Width; x += 4)
          {
            Color pixel = image.GetPixel(x, y);
            if (pixel.A >= 60)
            {
              num1 += 0.299 * pixel.R + 0.587 * pixel.G + 0.114 * pixel.B;
              ++num2;
            }
          }
        }
        // Dark means the average brightness is below 160 out of 255; for example, an average of
        // 120 is dark. If every sampled pixel is too transparent, num2 is 0 and the result is
        // false.
        return num2 != 0 && num1 / num2 < 160.0;
      }
      catch
      {
        return false;
      }
    }

    private static void SetItemImage(ToolStrip t, string u, Bitmap v)
    {
      try
      {
        if (v == null)
          return;
        // Only the strip's direct items are searched, and only the first match gets the image.
        ToolStripItem[] toolStripItemArray = t.Items.Find(u, false);
        if (toolStripItemArray == null || toolStripItemArray.Length == 0)
          return;
        toolStripItemArray[0].Image = v;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Adds u points to the font of every descendant of t, but not to t itself. The delta can be
    /// negative; a size that ends up invalid makes the Font constructor throw, and that control is
    /// skipped.
    /// </summary>
    public static void ScaleFonts(Control t, float u)
    {
      try
      {
        if (t == null)
          return;
        List<Control> control1 = new List<Control>();
        List<Font> fontList = new List<Font>();
        // All controls and their fonts are collected before any font changes. Controls that
        // inherit their parent's font would otherwise report the parent's already-scaled size.
        FormTheme.CollectControls(t, control1, fontList);
        for (int index = 0; index < control1.Count; ++index)
        {
          try
          {
            Control control2 = control1[index];
            Font font1 = fontList[index];
            if (font1 != null)
            {
              Font font2 = font1;
              Font font3;
              Font font5;
              // If the control still shows the font this method last gave it, scaling restarts
              // from the stored original, so calls don't compound. With an original of 9 points,
              // +2 gives 11; a later +3 gives 12, not 14. A font changed elsewhere in between
              // becomes the new base.
              if (FormTheme.ScaledFonts.TryGetValue(control2, out font3) && FormTheme.SameFont(font3, font1) && FormTheme.OriginalFonts.TryGetValue(control2, out font5) && font5 != null)
                font2 = font5;
              Font font4 = new Font(font2.FontFamily, font2.Size + u, font2.Style, font2.Unit);
              control2.Font = font4;
              // ConditionalWeakTable.Add throws when the key already exists, so both entries are
              // removed before the new pair is stored.
              FormTheme.OriginalFonts.Remove(control2);
              FormTheme.ScaledFonts.Remove(control2);
              FormTheme.OriginalFonts.Add(control2, font2);
              FormTheme.ScaledFonts.Add(control2, font4);
            }
          }
          catch
          {
          }
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Fonts match when size, style, unit and family name, ignoring case, are all equal. A null
    /// font, or an error while reading a font, counts as no match.
    /// </summary>
    private static bool SameFont(Font f, Font t)
    {
      if (f == null || t == null)
        return false;
      try
      {
        return f.Size == t.Size && f.Style == t.Style && f.Unit == t.Unit && string.Equals(f.FontFamily.Name, t.FontFamily.Name, StringComparison.OrdinalIgnoreCase);
      }
      catch
      {
        return false;
      }
    }

    private static void CollectControls(Control t, List<Control> u, List<Font> v)
    {
      // Walks depth-first, parent before children. If reading a control's font throws, neither
      // list gets an entry, so the two lists stay the same length and index-aligned.
      foreach (Control control in t.Controls)
      {
        try
        {
          u.Add(control);
          v.Add(control.Font);
        }
        catch
        {
        }
        FormTheme.CollectControls(control, u, v);
      }
    }

    /// <summary>
    /// Visits every descendant depth-first. An error on one control is swallowed, and its children
    /// are still visited.
    /// </summary>
    public static void FixLabelSizes(Control t)
    {
      try
      {
        if (t == null)
          return;
        foreach (Control control in t.Controls)
        {
          try
          {
            FormTheme.FixLabelSize(control);
          }
          catch
          {
          }
          FormTheme.FixLabelSizes(control);
        }
      }
      catch
      {
      }
    }

    private static void FixLabelSize(Control c)
    {
      // Only labels, buttons, check boxes and radio buttons with fixed size, non-empty text and a
      // parent are widened.
      if (c == null || c.AutoSize || !(c is Label) && !(c is Button) && !(c is CheckBox) && !(c is RadioButton) || c.Text == null || c.Text.Length == 0)
        return;
      Control parent = c.Parent;
      if (parent == null)
        return;
      int height = TextRenderer.MeasureText(StringTable.aj(), c.Font).Height;
      // Controls taller than 1.8 times one line of text are left alone. With a line height of 15,
      // the limit is 15 * 9 / 5 = 27, so a control 30 pixels high is skipped.
      if (height <= 0 || c.Height > height * 9 / 5)
        return;
      Size size = TextRenderer.MeasureText(c.Text, c.Font);
      // The extra room beyond the text width is 6 pixels for labels, 18 for buttons and 24 for
      // check boxes and radio buttons.
      int num1 = 6;
      if (c is CheckBox || c is RadioButton)
        num1 = 24;
      else if (c is Button)
        num1 = 18;
      int val1 = size.Width + num1;
      if (val1 <= c.Width)
        return;
      // Right-aligned labels grow to the left with their right edge fixed. They stop 6 pixels past
      // the nearest sibling that lies wholly to their left and overlaps them vertically, and never
      // start before x 4.
      if (c is Label label && (label.TextAlign == ContentAlignment.TopRight || label.TextAlign == ContentAlignment.MiddleRight || label.TextAlign == ContentAlignment.BottomRight))
      {
        int right = c.Right;
        int num2 = 4;
        foreach (Control control in parent.Controls)
        {
          try
          {
            if (control != c && control.Right <= c.Left && control.Bottom > c.Top && control.Top < c.Bottom && control.Right + 6 > num2)
              num2 = control.Right + 6;
          }
          catch
          {
          }
        }
        int val1_1 = right - num2;
        if (val1_1 <= c.Width)
          return;
        // The label takes the smaller of its needed width and the room available. If the room is
        // no wider than it already is, it is left unchanged.
        int num3 = val1 < val1_1 ? val1 : val1_1;
        c.SetBounds(right - num3, c.Top, num3, c.Height);
      }
      else
      {
        // Other controls grow to the right, up to 4 pixels inside the parent's client area or 6
        // pixels before the nearest sibling on their right. A control at Left 100 needing 76
        // pixels, with a sibling at Left 170, gets 64 pixels.
        int num2 = parent.ClientSize.Width - 4;
        foreach (Control control in parent.Controls)
        {
          try
          {
            if (control != c && control.Left >= c.Right && control.Bottom > c.Top && control.Top < c.Bottom && control.Left - 6 < num2)
              num2 = control.Left - 6;
          }
          catch
          {
          }
        }
        int val1_1 = num2 - c.Left;
        if (val1_1 <= c.Width)
          return;
        c.Width = val1 < val1_1 ? val1 : val1_1;
      }
    }
  }
}
