/*
 * Holds a typed list of LineItemManagedAccessoryInformation on top of AWTSBinarySerializationList.
 * Its two overrides tell the base class the serialization version, 1, and the element type. The
 * constructors mirror the usual list constructors, plus one that copies from an untyped ArrayList.
 */
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    public class LineItemManagedAccessoryInformationList : AWTSBinarySerializationList<LineItemManagedAccessoryInformation>
    {
        const short m_iBinarySerializeVersion = 1;

        public LineItemManagedAccessoryInformationList()
            : base()
        { }

        public LineItemManagedAccessoryInformationList(int capacity)
            : base(capacity) { }

        public LineItemManagedAccessoryInformationList(IEnumerable<LineItemManagedAccessoryInformation> collection)
            : base(collection) { }

        public LineItemManagedAccessoryInformationList(System.Collections.ArrayList collection)
        {
            // Each element is cast as it is read, so an element of another type throws
            // InvalidCastException part way through, after earlier elements were already added.
            foreach (LineItemManagedAccessoryInformation lioObject in collection)
                this.Add(lioObject);
        }

        protected override short BinarySerializeVersion
        {
            get { return m_iBinarySerializeVersion; }
        }

        protected override System.Type ChildObjectType
        {
            get { return typeof(LineItemManagedAccessoryInformation); }
        }
    }
}
