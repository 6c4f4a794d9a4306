using System;
using System.Windows.Forms;

namespace ValleTia.GUISupport
{
    /// <summary>
    /// Small helpers for WinForms controls.
    /// </summary>
    public static class WinFormsUtils
    {
        /// <summary>
        /// Widens the drop-down list of the combo box so that its longest item fits; it is never
        /// narrower than the combo box itself.
        /// </summary>
        public static void AdjustDropDown(ComboBox comboBox)
        {
            int width = comboBox.Width;
            int scrollBar = comboBox.Items.Count > comboBox.MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
            foreach (object item in comboBox.Items)
            {
                int itemWidth = TextRenderer.MeasureText(comboBox.GetItemText(item), comboBox.Font).Width + scrollBar;
                width = Math.Max(width, itemWidth);
            }
            comboBox.DropDownWidth = width;
        }
    }
}
