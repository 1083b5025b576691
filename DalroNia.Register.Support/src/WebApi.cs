/*
 * Exposes JavaScript functions of a page loaded in a browser control as typed results, and fires
 * one-off navigations to service URLs. Initialize creates the browser from the static
 * WebBrowserFactory and navigates to WebApiUrl. The page's DocumentCompleted then releases
 * resetEvent. CallWebApiFunction blocks on that event, runs the named script through the base
 * class's Invoke, and copies the returned object's properties by name onto a WebApiResult<T>.
 * WebBrowserFactory and WebApiUrl must be set before Initialize runs.
 */
using DigitalWebDynamics.Windows.Forms;
using log4net;
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace DalroNia.Register.Support
{
    public class WebApi : STAThread
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private static object SyncRoot = new object();
        private static WebApi instance = null;
        private ExtendedWebBrowser browser = null;
        /// <summary>
        /// Never reset, so once the page has completed, every later EnsureInitialized returns at
        /// once.
        /// </summary>
        private ManualResetEvent resetEvent = new ManualResetEvent(false);

        private WebApi()
        {

        }

        protected override void Initialize(object sender, EventArgs e)
        {
            base.Initialize(sender, e);
            browser = WebBrowserFactory.GetWebBrowser();
            browser.ScriptErrorsSuppressed = true;
            browser.DocumentCompleted += browser_DocumentCompleted;
            browser.Navigate(WebApiUrl);
        }

        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            resetEvent.Set();
        }

        private void EnsureInitialized()
        {
            // Waits with no timeout, so callers hang if the page never finishes loading.
            resetEvent.WaitOne();
        }

        public WebApiResult<T> CallWebApiFunction<T>(string functionName, params object[] args)
            where T : struct
        {
            EnsureInitialized();

            // The script call goes through Invoke rather than touching the browser directly from
            // the calling thread.
            var response = this.Invoke(new Func<object>(() => browser.Document.InvokeScript(functionName, args)));
            
            Type webApiResultType = typeof(WebApiResult<T>);
            // These defaults are what a null response returns; a property whose value fails
            // conversion keeps its prior value.
            var webApiResult = new WebApiResult<T>()
                {
                    success = false,
                    message = "Unknown error"
                };

            if (response == null)
            {
                webApiResult.message = "The \"Web Api\" did not appropriately respond with a WebApiResult";
                log.Error("CallWebApiFunction: failed calling " + functionName);
                return webApiResult;
            }
            else
            {
                PropertyInfo[] properties = webApiResultType.GetProperties();
                Type responseType = response.GetType();
                // Each public property of WebApiResult<T> is read from a same-named member of the
                // script object through late binding, so the page must return an object with
                // matching member names.
                foreach (PropertyInfo propertyInfo in properties)
                {
                    object propValue = responseType.InvokeMember(propertyInfo.Name, BindingFlags.GetProperty, null, response, null);

                    if (propValue == null)
                    {
                        propertyInfo.SetValue(webApiResult, null, null);
                    }
                    else
                    {
                        // Conversion failures are swallowed, leaving that property at its existing
                        // value.
                        try
                        {
                            // Convert.ChangeType cannot target Nullable<T>, so a bool? property is
                            // converted to bool; for example a script number 1 becomes true.
                            Type propertyType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
                            propertyInfo.SetValue(webApiResult, Convert.ChangeType(propValue, propertyType), null);
                        }
                        catch
                        {
                        }
                    }
                }

                return webApiResult;
            }
        }

        /// <summary>
        /// Each call uses a fresh browser, disposed once its page has loaded, and does not wait
        /// for the page; a missing factory just returns.
        /// </summary>
        public void CallIXRORIOWebService(string fullUrl)
        {
            log.Info("IXRORIO Webservice Called: " + fullUrl);
            ExtendedWebBrowser webBrowser = null;
            try
            {
                webBrowser = WebBrowserFactory.GetWebBrowser();
            }
            catch (Exception ex)
            {
                log.Fatal("The WebBrowserFactory did not return correctly, perhaps it hasn't been set?", ex);
            }
            if (webBrowser == null)
            {
                return;
            }
            // The browser disposes itself in its own DocumentCompleted handler, so each instance
            // lives only until its page loads.
            webBrowser.DocumentCompleted += (sender, e) => webBrowser.Dispose();
            webBrowser.Navigate(fullUrl);
        }

        public WebApiResult<bool> Security_IsLoggedIn()
        {
            return CallWebApiFunction<bool>("WebApiSecurity_isLoggedIn");
        }

        public WebApiResult<bool> Security_RequestAndLogOpenDrawer()
        {
            return CallWebApiFunction<bool>("WebApiSecurity_requestAndLogOpenDrawer");
        }

        /// <summary>
        /// Created on first access; the private constructor makes this the only way to obtain a
        /// WebApi.
        /// </summary>
        public static WebApi Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WebApi();
                }
                return instance;
            }
        }

        /// <summary>
        /// Shared by Initialize and CallIXRORIOWebService; each call to it yields a new browser.
        /// </summary>
        public static IWebBrowserFactory WebBrowserFactory { get; set; }
        public static string WebApiUrl { get; set; }
    }
}
