/*
 * Setting names for the host's external endpoints and panel styles, the style object the panels
 * are built from, and the host's edit input that pairs endpoints with styles.
 */
namespace Peltafen.Compliance.BribelixModule.Settings
{
    /// <summary>
    /// Names of the external service endpoint settings of the host.
    /// </summary>
    public static class SettingsManagerList
    {
        /// <summary>
        /// Settings are stored and found by these exact strings, so renaming one leaves any value
        /// saved under the old name unread.
        /// </summary>
        public const string ExternalServiceEndpoints_BribelixOrganizada_Cheque_URL = "Bribelix.ExternalServiceEndpoints.Organizada.Cheque.URL";
        public const string ExternalServiceEndpoints_BribelixOrganizada_Divorcio_URL = "Bribelix.ExternalServiceEndpoints.Organizada.Divorcio.URL";
        public const string ExternalServiceEndpoints_BribelixCamaraChubut_URL = "Bribelix.ExternalServiceEndpoints.CamaraChubut.URL";
    }

    /// <summary>
    /// Names of the panel style settings: the host's (per application) and the user's.
    /// </summary>
    public static class PanelStyleSettings
    {
        /// <summary>
        /// The HOST group has seven names and no primary colour, and
        /// PanelStyleSettingManagerExtensions reads only these.
        /// </summary>
        public const string PanelStyle_HOST_MainBackgroundUrl = "Bribelix.PanelStyle.Host.MainBackgroundUrl";
        public const string PanelStyle_HOST_LoginTitle = "Bribelix.PanelStyle.Host.LoginTitle";
        public const string PanelStyle_HOST_LoginTitleIconSvg = "Bribelix.PanelStyle.Host.LoginTitleIconSvg";
        public const string PanelStyle_HOST_MainTitle = "Bribelix.PanelStyle.Host.MainTitle";
        public const string PanelStyle_HOST_MainTitleIconSvg = "Bribelix.PanelStyle.Host.MainTitleIconSvg";
        public const string PanelStyle_HOST_AppTitle = "Bribelix.PanelStyle.Host.AppTitle";
        public const string PanelStyle_HOST_AppTitleIconSvg = "Bribelix.PanelStyle.Host.AppTitleIconSvg";

        /// <summary>
        /// The USER group has eight names, one per BribelixStyleSettings property, MainPrimaryColor
        /// included.
        /// </summary>
        public const string PanelStyle_USER_MainBackgroundUrl = "Bribelix.PanelStyle.User.MainBackgroundUrl";
        public const string PanelStyle_USER_MainPrimaryColor = "Bribelix.PanelStyle.User.MainPrimaryColor";
        public const string PanelStyle_USER_LoginTitle = "Bribelix.PanelStyle.User.LoginTitle";
        public const string PanelStyle_USER_LoginTitleIconSvg = "Bribelix.PanelStyle.User.LoginTitleIconSvg";
        public const string PanelStyle_USER_MainTitle = "Bribelix.PanelStyle.User.MainTitle";
        public const string PanelStyle_USER_MainTitleIconSvg = "Bribelix.PanelStyle.User.MainTitleIconSvg";
        public const string PanelStyle_USER_AppTitle = "Bribelix.PanelStyle.User.AppTitle";
        public const string PanelStyle_USER_AppTitleIconSvg = "Bribelix.PanelStyle.User.AppTitleIconSvg";
    }

    /// <summary>
    /// Panel titles and icons, with the background and primary colour.
    /// </summary>
    public class BribelixStyleSettings
    {
        public string LoginTitle { get; set; }
        public string LoginTitleIconSvg { get; set; }
        public string MainTitle { get; set; }
        public string MainTitleIconSvg { get; set; }
        public string AppTitle { get; set; }
        public string AppTitleIconSvg { get; set; }
        /// <summary>
        /// Filled from the MainBackgroundUrl setting names, whose wording differs from this
        /// property's.
        /// </summary>
        public string MainBackgroundImageUrl { get; set; }
        public string MainPrimaryColor { get; set; }
    }

    /// <summary>
    /// One input for all host settings: the endpoint URLs and the panel styles.
    /// </summary>
    public class BribelixHostSettingsEditInput
    {
        /// <summary>
        /// Written with its full namespace, this is the shared ExternalServiceEndpoint model that
        /// the endpoint updaters read their URLs from.
        /// </summary>
        public Peltafen.Compliance.SettingsModels.ExternalServiceEndpoint ExternalServiceEndpoints { get; set; }
        public BribelixStyleSettings PanelStyles { get; set; }
    }
}
