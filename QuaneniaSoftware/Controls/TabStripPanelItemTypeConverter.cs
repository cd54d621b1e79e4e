namespace QuaneniaSoftware.Controls {
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Forms;
    
    /// <summary>
    /// Provides a type converter to convert <see cref="TabStripPanelItem"/> objects to and from other representations.
    /// </summary>
    internal class TabStripPanelItemTypeConverter : TypeConverter {
        /// <summary>
        /// Determines whether this converter can convert an object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">
        ///   An <see cref="ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment from which this converter is invoked. This parameter or  properties of this parameter can be a null reference (<b>Nothing</b> in Visual Basic).
        /// </param>
        /// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
        /// <returns><b>true</b> if the converter can perform the requested conversion; otherwise <b>false</b>.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
            
            // Return likeability of converting to an instance descriptor
            if (destType == typeof(InstanceDescriptor))
                return true;
            
            // Call base
            return base.CanConvertTo(context, destType);
        }
        
        /// <summary>
        /// Converts the given object to another type.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">A <see cref="CultureInfo"/>. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="Object"/> to convert.</param>
        /// <param name="destType">The <see cref="Type"/> to convert the value parameter to.</param>
        /// <returns>An <see cref="Object"/> that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
            
            // Check to see if converting to an instance descriptor (for serialization)
            if (destType == typeof(InstanceDescriptor)) {
		        // Must match the four-argument constructor's parameter types exactly; changing
		        // that signature makes this lookup return null and breaks designer code
		        // generation.
		        ConstructorInfo ci = typeof(TabStripPanelItem).GetConstructor(new Type[] {typeof(string), typeof(int), typeof(object), typeof(Control)} );
		        // The designer emits a constructor call with these four values, so every
		        // serialized property must appear here in constructor order; values set on the
		        // item but not passed are lost.
		        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, new object[] {((TabStripPanelItem)value).Text, ((TabStripPanelItem)value).ImageIndex, ((TabStripPanelItem)value).Tag, ((TabStripPanelItem)value).BoundControl});
            }
            
            // Call base
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
