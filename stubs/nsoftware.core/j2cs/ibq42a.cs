// Stand-in for the component engine's list type (runtime part of the absent nsoftware.core engine).
using System.Collections.Generic;

namespace nsoftware.core.j2cs
{
  internal class ibq42a
  {
    private readonly List<object> items = new List<object>();

    // Count.
    internal int c() { return items.Count; }

    // Append.
    internal void d(object item) { items.Add(item); }

    // Index of the first equal item, or -1.
    internal int b(object item) { return items.IndexOf(item); }

    // Item at an index.
    internal object b(int index) { return items[index]; }
  }
}
