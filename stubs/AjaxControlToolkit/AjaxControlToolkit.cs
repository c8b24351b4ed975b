// Stand-in for AjaxControlToolkit, which no registry here serves: only the members that AstoriaExtenders uses.
namespace AjaxControlToolkit
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;

    public class ClientScriptResourceAttribute : Attribute
    {
        public ClientScriptResourceAttribute(string componentType, string resourceName)
        {
            ComponentType = componentType;
            ResourceName = resourceName;
        }

        public string ComponentType { get; private set; }

        public string ResourceName { get; private set; }
    }

    public class ExtenderControlPropertyAttribute : Attribute { }

    public class ExtenderControlEventAttribute : Attribute { }

    public class RequiredPropertyAttribute : Attribute { }

    public class ClientPropertyNameAttribute : Attribute
    {
        public ClientPropertyNameAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    /// <summary>
    /// Extender whose properties, kept in ViewState, are handed to its client behaviour.
    /// </summary>
    public class ExtenderControlBase : ExtenderControl
    {
        private ClientScriptResourceAttribute Resource
        {
            get { return (ClientScriptResourceAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ClientScriptResourceAttribute)); }
        }

        protected V GetPropertyValue<V>(string propertyName, V nullValue)
        {
            return ViewState[propertyName] == null ? nullValue : (V)ViewState[propertyName];
        }

        protected void SetPropertyValue<V>(string propertyName, V value)
        {
            ViewState[propertyName] = value;
        }

        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl)
        {
            ScriptBehaviorDescriptor descriptor = new ScriptBehaviorDescriptor(Resource.ComponentType, targetControl.ClientID);
            foreach (var property in GetType().GetProperties())
            {
                var name = (ClientPropertyNameAttribute)Attribute.GetCustomAttribute(property, typeof(ClientPropertyNameAttribute));
                // This stub skips any property that has no ClientPropertyName attribute, unlike
                // the AjaxControlToolkit's ExtenderControlBase, which sends such a property to the
                // client under its own name.
                if (name == null)
                    continue;
                object value = property.GetValue(this, null);
                if (Attribute.IsDefined(property, typeof(RequiredPropertyAttribute)) && "".Equals(value))
                    throw new InvalidOperationException(property.Name + " must be set on " + ID + ".");
                if (Attribute.IsDefined(property, typeof(ExtenderControlEventAttribute)))
                {
                    if (!"".Equals(value))
                        descriptor.AddEvent(name.PropertyName, (string)value);
                }
                else if (Attribute.IsDefined(property, typeof(ExtenderControlPropertyAttribute)))
                    descriptor.AddProperty(name.PropertyName, value);
            }
            return new ScriptDescriptor[] { descriptor };
        }

        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            return new ScriptReference[] { new ScriptReference(Resource.ResourceName, GetType().Assembly.FullName) };
        }
    }
}

namespace AjaxControlToolkit.Design
{
    using System.Web.UI.Design;

    public class ExtenderControlBaseDesigner<T> : ExtenderControlDesigner { }
}
