/*
 * Builds quote header field settings that add a RequiredOnSaveSecurity value to a standard base
 * field. GetField starts either from defaults or from a copy of the standard settings, then
 * applies the custom security value on top.
 */
namespace ZALDETIA.BaseQuoteHeaderCustomControl
{
	public class VALDENORCustomQuoteHeaderField : ApplicationConfiguration.BaseQuoteHeaderField
	{
		public string RequiredOnSaveSecurity { get; set; }

		internal VALDENORCustomQuoteHeaderField(string internalName, int order) : base(internalName, order)
		{
			Init();
		}
		internal VALDENORCustomQuoteHeaderField(ApplicationConfiguration.BaseQuoteHeaderField baseConfig) : base(baseConfig)
		{
			Init();
		}
		/// <summary>
		/// Both constructors call this, so RequiredOnSaveSecurity starts as an empty string rather
		/// than null.
		/// </summary>
		private void Init()
		{
			RequiredOnSaveSecurity = string.Empty;
		}
		internal static VALDENORCustomQuoteHeaderField GetField(ApplicationConfiguration.BaseQuoteHeaderField standardSettings, VALDENORCustomQuoteHeaderField customSettings, string internalName, bool alwaysReadOnly, string defaultName)
		{
			VALDENORCustomQuoteHeaderField fieldConfig;

			// With no standard settings, the field is built at order 0, visible to all users, and
			// named defaultName.
			if (standardSettings == null)
			{
				fieldConfig = new VALDENORCustomQuoteHeaderField(internalName, 0);
				fieldConfig.Name = defaultName;
				fieldConfig.Visible = true;
				fieldConfig.VisibleToAllUsers = true;
				fieldConfig.ReadOnly = alwaysReadOnly;
			}
			else
			{
				fieldConfig = new VALDENORCustomQuoteHeaderField(standardSettings);
				// alwaysReadOnly forces read-only both internally and externally, and clears
				// OverrideEditSecurity.
				if (alwaysReadOnly)
				{
					fieldConfig.ReadOnly = true;
					fieldConfig.ReadOnlyExternal = true;
                    fieldConfig.OverrideEditSecurity = "";
				}
			}
			// Without custom settings, RequiredOnSaveSecurity stays empty.
			if (customSettings != null)
			{
				fieldConfig.RequiredOnSaveSecurity = customSettings.RequiredOnSaveSecurity;
			}
			return fieldConfig;
		}
	}
}
