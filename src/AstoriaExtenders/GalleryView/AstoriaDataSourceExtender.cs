namespace AstoriaExtenders
{
    using System.ComponentModel;
    using System.ComponentModel.Design;

    using AjaxControlToolkit;
    using AjaxControlToolkit.Design;

    using System.Web;
    using System.Web.SessionState;
    
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    /// <summary>
    /// This ASP.NET AJAX extender allows querying an Astoria hosted service.
    /// </summary>
    [ClientScriptResource("AstoriaExtenders.AstoriaDSBehavior", "AstoriaExtenders.AstoriaDSBehavior.js")]
    [TargetControlType(typeof(Control))]
    [Designer(typeof(AstoriaDSDesigner))]
    public class AstoriaDSExtender : ExtenderControlBase
    {
        /// <summary>
        /// URI of the Astoria hosted service.
        /// </summary>
        [ExtenderControlProperty, RequiredProperty, ClientPropertyName("dbURI")]
        public string DatabaseURI
        {
            // The string key is the property name the client script AstoriaDSBehavior.js reads, so
            // renaming it here without changing the script breaks the binding. RequiredProperty
            // makes an empty value an error, so the "" fallback never reaches the client.
            get { return GetPropertyValue("dbURI", ""); }
            set { SetPropertyValue("dbURI", value); }
        }

        /// <summary>
        /// Format in which the data is requested from the service.
        /// </summary>
        [DefaultValue("json")]
        [ExtenderControlProperty]
        [ClientPropertyName("dataFormat")]
        public string DataFormat
        {
            // DefaultValue only tells the designer and serializer which value to omit; the real
            // default is the fallback passed here, so keep the two equal.
            get { return GetPropertyValue("dataFormat", "json"); }
            set { SetPropertyValue("dataFormat", value); }
        }

        /// <summary>
        /// Records to download at a time.
        /// </summary>
        [DefaultValue(5)]
        [ExtenderControlProperty]
        [ClientPropertyName("pageSize")]
        public int PageSize
        {
            // Same rule as above: the fallback 5 must match DefaultValue(5).
            get { return GetPropertyValue("pageSize", 5); }
            set { SetPropertyValue("pageSize", value); }
        }

        /// <summary>
        /// The page index from which to start downloading the feed.
        /// </summary>
        [DefaultValue(0)]
        [ExtenderControlProperty]
        [ClientPropertyName("currentPageIndex")]
        public int StartPageIndex
        {
            // The server name StartPageIndex and the client name currentPageIndex differ on
            // purpose; only the string key reaches the client.
            get { return GetPropertyValue("currentPageIndex", 0); }
            set { SetPropertyValue("currentPageIndex", value); }
        }

        /// <summary>
        /// Query that will be ran upon initialization. Expects a pregenerated Astoria feed URL.
        /// </summary>
        [DefaultValue("")]
        [ExtenderControlProperty]
        [ClientPropertyName("query")]
        public string Query
        {
            get { return GetPropertyValue("query", ""); }
            set { SetPropertyValue("query", value); }
        }

        /// <summary>
        /// Query for expanding a record - {ToName}(1)/Orders - for example.
        /// </summary>
        [DefaultValue("")]
        [ExtenderControlProperty]
        [ClientPropertyName("expandRecord")]
        public string ExpandRecord
        {
            get { return GetPropertyValue("expandRecord", ""); }
            set { SetPropertyValue("expandRecord", value); }
        }

        /// <summary>
        /// On the client side a Panel is used to show errors, this will hold its id.
        /// </summary>
        [DefaultValue("")]
        [ExtenderControlProperty]
        [ClientPropertyName("errorPanelId")]
        public string ErrorPanelId
        {
            get { return GetPropertyValue("errorPanelId", ""); }
            set { SetPropertyValue("errorPanelId", value); }
        }

        /// <summary>
        /// Fired when a download begins.
        /// </summary>
        [DefaultValue("")]
        [ExtenderControlEvent]
        [ClientPropertyName("dataDownloadBegins")]
        public string OnClientDataDownloadBegins
        {
            // ExtenderControlEvent values name client-side handlers rather than server events; an
            // empty string means no handler is attached.
            get { return GetPropertyValue("dataDownloadBegins", ""); }
            set { SetPropertyValue("dataDownloadBegins", value); }
        }

        /// <summary>
        /// Fired when the data download is complete.
        /// </summary>
        [DefaultValue("")]
        [ExtenderControlEvent]
        [ClientPropertyName("dataDownloadEnds")]
        public string OnClientDataDownloadEnds
        {
            get { return GetPropertyValue("dataDownloadEnds", ""); }
            set { SetPropertyValue("dataDownloadEnds", value); }
        }

        /// <summary>
        /// Fired when the data is ready collected into a single array.
        /// </summary>
        [DefaultValue("")]
        [ExtenderControlEvent]
        [ClientPropertyName("dataReady")]
        public string OnClientDataReady
        {
            get { return GetPropertyValue("dataReady", ""); }
            set { SetPropertyValue("dataReady", value); }
        }

        /// <summary>
        /// Fired on data download error.
        /// </summary>
        [DefaultValue("")]
        [ExtenderControlEvent]
        [ClientPropertyName("dataDownloadError")]
        public string OnClientDataDownloadError
        {
            get { return GetPropertyValue("dataDownloadError", ""); }
            set { SetPropertyValue("dataDownloadError", value); }
        }
    }

    /// <summary>
    /// Empty on purpose; the generic base supplies all designer behaviour, and the Designer
    /// attribute on AstoriaDSExtender refers to this type.
    /// </summary>
    internal class AstoriaDSDesigner : AjaxControlToolkit.Design.ExtenderControlBaseDesigner<AstoriaDSExtender>
    {

    }
}
