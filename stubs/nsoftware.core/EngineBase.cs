// Part of the stand-in for the absent component engine (nsoftware.core): what every stand-in engine
// shares. Property values are kept by property name (an unset value reads as its default, so a reset
// just forgets them), configuration settings are kept as given, and errors carry this stand-in's codes.
using System.Collections.Generic;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal abstract class EngineBase
  {
    // Error codes of this stand-in.
    internal const int HostUnavailable = 600;
    internal const int IndexOutOfRange = 601;
    internal const int NotProvided = 602;

    protected readonly Dictionary<string, object> values = new Dictionary<string, object>();
    private readonly Dictionary<string, string> settings = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

    // Exceptions thrown by a component's event handlers are dropped unless this is cleared.
    internal bool IgnoreException_ = true;

    internal bool c5() { return IgnoreException_; }

    protected ibq42k Str(string name) { return ibq42k.a(values.TryGetValue(name, out object v) ? (string)v : ""); }
    protected int Int(string name) { return values.TryGetValue(name, out object v) ? (int)v : 0; }
    protected bool Bool(string name, bool unset) { return values.TryGetValue(name, out object v) ? (bool)v : unset; }
    protected byte[] Bytes(string name) { return values.TryGetValue(name, out object v) ? (byte[])v : new byte[0]; }
    protected void Put(string name, ibq42k value) { values[name] = ibq42k.a(value) ?? ""; }
    protected void Put(string name, object value) { values[name] = value; }

    // "name=value" stores a setting and returns ""; "name" returns the stored setting, or "".
    internal string Config(string configurationString)
    {
      string text = configurationString ?? "";
      int eq = text.IndexOf('=');
      if (eq >= 0) {
        settings[text.Substring(0, eq).Trim()] = text.Substring(eq + 1).Trim();
        return "";
      }
      return settings.TryGetValue(text.Trim(), out string value) ? value : "";
    }

    internal ibq42k bk(ibq42k configurationString) { return ibq42k.a(Config(ibq42k.a(configurationString))); }

    internal virtual void Dispose() { }

    protected static ibq42ea Error(int code, string message) { return new ibq42ea(code, ibq42k.a(message)); }

    protected static byte[] Slice(byte[] value, int offset, int length)
    {
      byte[] part = new byte[length];
      System.Array.Copy(value, offset, part, 0, length);
      return part;
    }
  }
}
