using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;

namespace VspdDTU.Properties;

[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
internal sealed class Settings : ApplicationSettingsBase
{
	private static Settings defaultInstance;

	public static Settings Default
	{
		get
		{
			return defaultInstance;
		}
	}

	[DebuggerNonUserCode]
	[UserScopedSetting]
	public StringCollection VspdList
	{
		get
		{
			return (StringCollection)this["VspdList"];
		}
		set
		{
			this["VspdList"] = value;
		}
	}

	[UserScopedSetting]
	[DebuggerNonUserCode]
	[DefaultSettingValue("")]
	public string LastDevice
	{
		get
		{
			return (string)this["LastDevice"];
		}
		set
		{
			this["LastDevice"] = value;
		}
	}

	[DebuggerNonUserCode]
	[UserScopedSetting]
	[DefaultSettingValue("0")]
	public byte LanguageType
	{
		get
		{
			return (byte)this["LanguageType"];
		}
		set
		{
			this["LanguageType"] = value;
		}
	}

	static Settings()
	{
		defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
	}
}
