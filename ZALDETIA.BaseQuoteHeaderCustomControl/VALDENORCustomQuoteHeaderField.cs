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
		private void Init()
		{
			RequiredOnSaveSecurity = string.Empty;
		}
		internal static VALDENORCustomQuoteHeaderField GetField(ApplicationConfiguration.BaseQuoteHeaderField standardSettings, VALDENORCustomQuoteHeaderField customSettings, string internalName, bool alwaysReadOnly, string defaultName)
		{
			VALDENORCustomQuoteHeaderField config2;

			if (standardSettings == null)
			{
				// Without standard settings the field gets order 0 and is visible to all users.
				config2 = new VALDENORCustomQuoteHeaderField(internalName, 0);
				config2.Name = defaultName;
				config2.Visible = true;
				config2.VisibleToAllUsers = true;
				config2.ReadOnly = alwaysReadOnly;
			}
			else
			{
				config2 = new VALDENORCustomQuoteHeaderField(standardSettings);
				if (alwaysReadOnly)
				{
					config2.ReadOnly = true;
					config2.ReadOnlyExternal = true;
                    // A forced read-only field keeps no override edit security from the standard
                    // settings.
                    config2.OverrideEditSecurity = "";
				}
			}
			// Custom settings supply only RequiredOnSaveSecurity; without them it stays empty from
			// Init.
			if (customSettings != null)
			{
				config2.RequiredOnSaveSecurity = customSettings.RequiredOnSaveSecurity;
			}
			return config2;
		}
	}
}
