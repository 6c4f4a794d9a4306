/*
 * Lets a PropertyGrid edit a set of named values defined at run time instead of by a class's
 * properties. The container answers the grid's ICustomTypeDescriptor queries with one
 * DynamicProperty descriptor per added property, and each descriptor holds its own value, so the
 * component passed to it is ignored. Choice properties get a ChoiceConverter that supplies the
 * drop-down list; other properties use the converter of their type. Code reads and writes values
 * by name through GetValue and SetValue, which go through the same descriptors the grid uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

namespace ValleTia.GUISupport
{
    /// <summary>
    /// A bag of properties added at run time, shown by a PropertyGrid. A property is either of a
    /// type, or a choice from a list of strings (exclusive, or only suggested), and may be
    /// read-only or have its own editor.
    /// </summary>
    public class DynamicPropertyContainer : ICustomTypeDescriptor
    {
        /// <summary>
        /// Kept in insertion order, which is the order handed to the grid; names are not checked
        /// for duplicates.
        /// </summary>
        private readonly List<DynamicProperty> m_properties = new List<DynamicProperty>();

        public void AddProperty(string name, string displayName, Type type, object value, bool readOnly, UITypeEditor editor)
        {
            m_properties.Add(new DynamicProperty(this, name, displayName, type, value, readOnly, null, false, editor));
        }

        public void AddProperty(string name, string displayName, string[] items, string value, bool exclusive, UITypeEditor editor)
        {
            // A choice property is always a string and never read-only.
            m_properties.Add(new DynamicProperty(this, name, displayName, typeof(string), value, false, items, exclusive, editor));
        }

        /// <summary>The value of the property with this name, or null when there is none.</summary>
        public object GetValue(string name)
        {
            DynamicProperty property = Find(name);
            // Null is returned both for an unknown name and for a property whose value is null.
            return (property != null) ? property.Value : null;
        }

        public void SetValue(string name, object value)
        {
            DynamicProperty property = Find(name);
            if (property == null)
            {
                // Unlike GetValue, an unknown name is an error; the name becomes the exception's
                // message.
                throw new ArgumentException(name);
            }
            // Going through the descriptor raises its ValueChanged notification, as an edit in the
            // grid does.
            property.SetValue(this, value);
        }

        private DynamicProperty Find(string name)
        {
            // When a name was added twice, the first one added is the one found, so the later one
            // is reachable only from the grid.
            return m_properties.FirstOrDefault(p => p.Name == name);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored; every property is returned.
            return new PropertyDescriptorCollection(m_properties.ToArray<PropertyDescriptor>());
        }

        public PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return null; }
        public PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return EventDescriptorCollection.Empty; }
        public EventDescriptorCollection GetEvents() { return EventDescriptorCollection.Empty; }
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }

        private class DynamicProperty : PropertyDescriptor
        {
            private readonly string m_displayName;
            private readonly Type m_type;
            private readonly bool m_readOnly;
            private readonly UITypeEditor m_editor;
            private readonly TypeConverter m_converter;

            public DynamicProperty(DynamicPropertyContainer owner, string name, string displayName, Type type, object value, bool readOnly, string[] items, bool exclusive, UITypeEditor editor)
                : base(name, null)
            {
                m_displayName = displayName;
                m_type = type;
                Value = value;
                m_readOnly = readOnly;
                m_editor = editor;
                // Only properties made from a list of items get a converter of their own.
                m_converter = (items != null) ? new ChoiceConverter(items, exclusive) : null;
            }

            public object Value { get; private set; }

            public override string DisplayName { get { return m_displayName; } }
            public override Type ComponentType { get { return typeof(DynamicPropertyContainer); } }
            public override Type PropertyType { get { return m_type; } }
            public override bool IsReadOnly { get { return m_readOnly; } }
            public override TypeConverter Converter { get { return m_converter ?? base.Converter; } }

            public override object GetEditor(Type editorBaseType)
            {
                // The own editor is offered only for UITypeEditor requests; other editor kinds
                // fall back to the base lookup.
                return (m_editor != null && editorBaseType == typeof(UITypeEditor)) ? m_editor : base.GetEditor(editorBaseType);
            }

            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            /// <summary>
            /// False here means the grid never shows these values in bold, and CanResetValue
            /// returning false leaves Reset unavailable.
            /// </summary>
            public override bool ShouldSerializeValue(object component) { return false; }
            public override object GetValue(object component) { return Value; }

            public override void SetValue(object component, object value)
            {
                Value = value;
                // Fires the handlers registered with AddValueChanged for this descriptor; the
                // value itself is stored without a type check.
                OnValueChanged(component, EventArgs.Empty);
            }
        }

        /// <summary>The drop-down list of a choice property.</summary>
        private class ChoiceConverter : StringConverter
        {
            private readonly string[] m_items;
            private readonly bool m_exclusive;

            public ChoiceConverter(string[] items, bool exclusive)
            {
                m_items = items;
                m_exclusive = exclusive;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            /// <summary>
            /// Exclusive lets the grid offer only the listed items; otherwise the list only
            /// suggests, and free text is accepted as a string.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return m_exclusive; }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) { return new StandardValuesCollection(m_items); }
        }
    }
}
