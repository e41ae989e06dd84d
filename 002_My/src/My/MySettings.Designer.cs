namespace My
{
    // The other part, with its members and attributes, is 004_My/src/My/MySettings.Designer.cs.
    internal sealed partial class MySettings : global::System.Configuration.ApplicationSettingsBase
    {
    }
}
