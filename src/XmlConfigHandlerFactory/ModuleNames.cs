namespace XmlConfigHandlerFactory
{
    /// <summary>
    /// Section names of config.xml.
    /// </summary>
    public class ModuleNames
    {
        public const string GlobalSetting = "GlobalSetting";
        public const string AppearanceSetting = "AppearanceSetting";
    }
}
