using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ValleTia.ElementToolControls
{
  public class OrientationEditor : UITypeEditor
  {
    /// <summary>
    /// Edits the wrapper in place and returns the same instance. Without a context, instance,
    /// provider or editor service, the value comes back unchanged.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      if (context != null && context.Instance != null && provider != null)
      {
        IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)
          provider.GetService(typeof(IWindowsFormsEditorService));

        if (edSvc != null)
        {
          OrientationEditorUI propctl = new OrientationEditorUI();
          OrientationWrapper orient = (OrientationWrapper)value;
          propctl.Orientation = orient.Orientation;

          GUISupport.DropDownForm ddf = new GUISupport.DropDownForm(propctl, true);

          ddf.Show(Control.MousePosition);

          // Only OK writes the new orientation back and asks the owning object to revalidate.
          if (ddf.DialogResult == DialogResult.OK)
          {
            orient.Orientation = propctl.Orientation;
            IUserInputValidate validObject = context.Instance as IUserInputValidate;
            if (validObject != null)
            {
              validObject.ValidateUserInput();
            }
          }
          //Return the value of the property
          return orient;
        }
      }
      return value;
    }
    // Return UITypeEditorEditStyle.DropDown if you need a 
    // drop down button or dialog box for editing values.
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    // Return true if the editor supports painting into a graphics 
    // rectangle, and implement PaintValue.
    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
      return false;
    }
  }
}
