using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Gives a property its display text (the ElementToolControlResource text of the key) and its
    /// place in its category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class GlobalizedPropertyAttribute : Attribute
    {
        public GlobalizedPropertyAttribute(string key) { Key = key; }
        public string Key { get; }
        public int DisplayOrder { get; set; }
    }

    /// <summary>
    /// Puts a property in the category whose text is the ElementToolControlResource text of the key;
    /// categories are shown in DisplayOrder.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class GlobalizedCategoryAttribute : CategoryAttribute
    {
        private const int MaxOrder = 10;

        public GlobalizedCategoryAttribute(string key) : base(key) { }
        public int DisplayOrder { get; set; }

        /// <summary>
        /// The grid sorts categories by their text: leading tabs (fewer for a later category) sort
        /// them in DisplayOrder and do not show.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return new string('\t', Math.Max(0, MaxOrder - DisplayOrder)) + GlobalizedObject.GetText(value);
        }
    }

    /// <summary>
    /// A property-grid model whose properties show under their globalized texts and categories, in
    /// DisplayOrder.
    /// </summary>
    internal abstract class GlobalizedObject : ICustomTypeDescriptor
    {
        public virtual string Name { get; set; }

        /// <summary>The ElementToolControlResource text named key, or the key itself.</summary>
        internal static string GetText(string key)
        {
            FieldInfo field = typeof(ElementToolControlResource).GetField(key, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            return field != null ? (string)field.GetValue(null) : key;
        }

        private static int Order<T>(PropertyDescriptor p, Func<T, int> order) where T : Attribute
        {
            T attribute = (T)p.Attributes[typeof(T)];
            return attribute == null ? int.MaxValue : order(attribute);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptor[] props = TypeDescriptor.GetProperties(this, attributes, true).Cast<PropertyDescriptor>()
                .OrderBy(p => Order<GlobalizedCategoryAttribute>(p, a => a.DisplayOrder))
                .ThenBy(p => Order<GlobalizedPropertyAttribute>(p, a => a.DisplayOrder))
                .Select(p => (PropertyDescriptor)new GlobalizedPropertyDescriptor(p)).ToArray();
            return new PropertyDescriptorCollection(props, true);
        }

        public PropertyDescriptorCollection GetProperties() => GetProperties(null);
        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        public string GetClassName() => TypeDescriptor.GetClassName(this, true);
        public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);
        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        public PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);
        public object GetPropertyOwner(PropertyDescriptor pd) => this;
    }

    /// <summary>A property shown under the text of its GlobalizedProperty key.</summary>
    internal class GlobalizedPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor _base;

        public GlobalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor) : base(basePropertyDescriptor)
        {
            _base = basePropertyDescriptor;
        }

        public override string DisplayName
        {
            get
            {
                GlobalizedPropertyAttribute attribute = (GlobalizedPropertyAttribute)_base.Attributes[typeof(GlobalizedPropertyAttribute)];
                return attribute != null ? GlobalizedObject.GetText(attribute.Key) : _base.DisplayName;
            }
        }

        public override Type ComponentType => _base.ComponentType;
        public override bool IsReadOnly => _base.IsReadOnly;
        public override Type PropertyType => _base.PropertyType;
        public override bool CanResetValue(object component) => _base.CanResetValue(component);
        public override object GetValue(object component) => _base.GetValue(component);
        public override void ResetValue(object component) => _base.ResetValue(component);
        public override void SetValue(object component, object value) => _base.SetValue(component, value);
        public override bool ShouldSerializeValue(object component) => _base.ShouldSerializeValue(component);
    }
}
