/*
 * Holds one element of a tree with its name forms, attribute and namespace data, positions and
 * children. AddChild passes each child or its names to four private child collections in the same
 * order, sets the child's Parent and files it under its qualified name in ChildrenByName.
 * IndexOfChild tries full, qualified, then local name, giving an index for GetChild.
 */
namespace nsoftware.core
{
	internal class ElementNode
	{
		internal nsoftware.core.j2cs.ibq42k Prefix;
		internal nsoftware.core.j2cs.ibq42k Name;
		internal nsoftware.core.j2cs.ibq42k LocalName;
		/// <summary>
		/// Computed once in the constructor from prefix and localName; later changes to Prefix or
		/// LocalName do not update it.
		/// </summary>
		internal nsoftware.core.j2cs.ibq42k QualifiedName;
		internal nsoftware.core.j2cs.ibq42a Attributes;
		internal nsoftware.core.j2cs.ibq42a AttributeValues;
		internal nsoftware.core.j2cs.ibq42a Namespaces;
		internal int StartPosition;
		/// <summary>
		/// EndPosition and ContentEnd are not set by the constructor and stay 0 until assigned.
		/// </summary>
		internal int EndPosition;
		internal int ContentStart;
		internal int ContentEnd;
		internal global::nsoftware.core.j2cs.ibq42a TextSegments = new global::nsoftware.core.j2cs.ibq42a();
		internal global::nsoftware.core.j2cs.ibq42a Comments = new global::nsoftware.core.j2cs.ibq42a();
		/// <summary>
		/// AddChild fills these four collections together, so one index refers to the same child in
		/// each.
		/// </summary>
		private global::nsoftware.core.j2cs.ibq42a children = new global::nsoftware.core.j2cs.ibq42a();
		private global::nsoftware.core.j2cs.ibq42a childNames = new global::nsoftware.core.j2cs.ibq42a();
		private global::nsoftware.core.j2cs.ibq42a childLocalNames = new global::nsoftware.core.j2cs.ibq42a();
		private global::nsoftware.core.j2cs.ibq42a childQualifiedNames = new global::nsoftware.core.j2cs.ibq42a();
		/// <summary>
		/// Keyed by a child's QualifiedName, each entry holds every child added under that key.
		/// </summary>
		internal global::nsoftware.core.j2cs.ibq42j ChildrenByName = new global::nsoftware.core.j2cs.ibq42j();
		internal global::nsoftware.core.j2cs.ibq42b Properties = new global::nsoftware.core.j2cs.ibq42b();
		internal ElementNode Parent;
		internal ElementNode(ElementNode parent, global::nsoftware.core.j2cs.ibq42k prefix, global::nsoftware.core.j2cs.ibq42k name, global::nsoftware.core.j2cs.ibq42k localName, global::nsoftware.core.j2cs.ibq42a attributes, global::nsoftware.core.j2cs.ibq42a attributeValues, global::nsoftware.core.j2cs.ibq42a namespaces, int startPosition, int contentStart)
		{
			Parent = parent;
			Prefix = prefix;
			Name = name;
			LocalName = localName;
			QualifiedName = global::nsoftware.core.j2cs.ibq42k.a(prefix, localName);
			Attributes = attributes;
			AttributeValues = attributeValues;
			Namespaces = namespaces;
			StartPosition = startPosition;
			ContentStart = contentStart;
		}

		public int ChildCount()
		{
			int count = children.c();
			return count;
		}

		private global::nsoftware.core.j2cs.ibq42a GetChildrenByName(global::nsoftware.core.j2cs.ibq42k qualifiedName)
		{
			global::nsoftware.core.j2cs.ibq42a list = (global::nsoftware.core.j2cs.ibq42a)ChildrenByName[(object)qualifiedName];
			return list;
		}

		public void AddChild(ElementNode child)
		{
			children.d((object)child);
			childNames.d((object)child.Name);
			childQualifiedNames.d((object)child.QualifiedName);
			childLocalNames.d((object)child.LocalName);
			// Replaces whatever parent the child was constructed with.
			child.Parent = this;
			global::nsoftware.core.j2cs.ibq42a list = this.GetChildrenByName(child.QualifiedName);
			// Null means no child with this qualified name was added yet, so a new group is stored
			// before the child joins it.
			if (list == null)
			{
				list = new global::nsoftware.core.j2cs.ibq42a();
				ChildrenByName[(object)child.QualifiedName] = (object)list;
			}
			list.d((object)child);
		}

		public int IndexOfChild(global::nsoftware.core.j2cs.ibq42k name)
		{
			int index = childNames.b((object)name);
			// A result of -1 moves the search to the next name form; if all three give -1, -1 is
			// returned.
			if (index == -1)
				index = childQualifiedNames.b((object)name);
			if (index == -1)
				index = childLocalNames.b((object)name);
			int result = index;
			return result;
		}

		public ElementNode GetChild(int index)
		{
			ElementNode child = (ElementNode)children.b(index);
			return child;
		}
	}
}
