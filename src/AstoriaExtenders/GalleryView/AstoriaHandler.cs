namespace AstoriaExtenders
{
    using System;
    using System.Web;
    using System.Net;
    using System.Web.UI;
    using System.Web.Caching;
    using System.Web.Configuration;

    /// <summary>
    /// Handler which responds to incoming queries from the client 
    /// and return response the query from Astoria or returns error response if an error occurs while processing the query
    /// </summary>
    class AstoriaHandler : IHttpHandler
    {
        // holds the query response from cache
        private string _cachedQueryResponse = "";

        /// <summary>
        /// Process client request
        /// </summary>
        /// <param name="context">http context</param>
        public void ProcessRequest(HttpContext context)
        {
            string jsonResponse = "";
            try
            {
                string AstoriaQuery = context.Request.Params["query"];   
                

                /*
                 * Find the additional header, if exists, and add to query string
                 */
               AstoriaQuery = FindandAddHeader(AstoriaQuery, "Format", "format");
               AstoriaQuery = FindandAddHeader(AstoriaQuery, "ExpandRecord","expand");
               AstoriaQuery = FindandAddHeader(AstoriaQuery, "PagingQuery","");
               // The check runs after the headers are appended, so the final URL, extra parameters
               // included, must lie under the AstoriaDatabaseURI app setting. Otherwise the
               // handler returns 403 and fetches nothing.
               if (!new Uri(WebConfigurationManager.AppSettings["AstoriaDatabaseURI"]).IsBaseOf(new Uri(AstoriaQuery)))
               {
                   context.Response.StatusCode = (int)System.Net.HttpStatusCode.Forbidden;
                   return;
               }
               // getFromCache returns the field that IsInCache fills, so it must only be called
               // right after IsInCache returns true.
               if (IsInCache(AstoriaQuery))
                    jsonResponse = getFromCache();
               else
               {
               WebClient client = new System.Net.WebClient();
                    jsonResponse = client.DownloadString(AstoriaQuery);
                    // The key is the full URL with format, expand and paging parts, so each page
                    // and format is cached separately.
                    AddToCache(AstoriaQuery, jsonResponse);
               }
                

                // Only the server Cache keeps responses; the browser is told not to, so each
                // request comes back here.
                context.Response.CacheControl = "no-cache";
                context.Response.ContentType = "application/json";
                context.Response.Write(jsonResponse);



            }
            catch (System.Net.WebException wex)
            {
                // Only WebException is turned into a 500 with its message as the body; other
                // exceptions propagate.
                context.Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                context.Response.Write(wex.Message);

            }
            finally
            {
                
            }

        }


        /// <summary>
        /// Find and add additional header to the query string 
        /// </summary>
        /// <param name="astoriaQuery">Astoria query/url</param>
        /// <param name="headerName">name of the additional header</param>
        /// <param name="queryParam">query string parameter name</param>
        /// <returns>updated Astoria query</returns>
        private string FindandAddHeader(string astoriaQuery,string headerName, string queryParam)
        {   HttpContext context= System.Web.HttpContext.Current;
                   if (context.Request.Headers[headerName] != null)
                   {   //if no query string was appended, add the question
                       // A missing '?' is added and every parameter then starts with '&', so
                       // "Customers" with Format "json" becomes "Customers?&$format=json".
                       if(astoriaQuery.IndexOf('?') == -1)
                           astoriaQuery +="?";
                       
                       // An empty queryParam appends the header value verbatim (used for
                       // PagingQuery), so that header must carry its own separators.
                       if (queryParam.Length > 0)
                           astoriaQuery += string.Format("&${0}={1}",queryParam,context.Request.Headers[headerName]);
                       else 
                           astoriaQuery += context.Request.Headers[headerName];
                       
                   }

                   return astoriaQuery;
        }


        /// <summary>
        /// Check if a query response is cashed
        /// </summary>
        /// <param name="astoriaQuery">Astoria query</param>
        /// <returns>true, if the query response is cached</returns>
        private bool IsInCache(string astoriaQuery)
        {
            bool result=false;
            if (HttpContext.Current.Cache.Get(astoriaQuery) != null)
            {
                // The value is kept so getFromCache can return it without another lookup.
                _cachedQueryResponse = HttpContext.Current.Cache.Get(astoriaQuery).ToString();
                result = true;
            }
            return result;

        }


        /// <summary>
        /// Add the query and response to cache
        /// </summary>
        /// <param name="astoriaQuery"></param>
        /// <param name="responseData"></param>
        private void AddToCache(string astoriaQuery, string responseData)
        {
            // the following adds astoria query and json response to cache and automatically expires
            //if the web.config file is modified
            CacheDependency cd = new CacheDependency(HttpContext.Current.Server.MapPath("Web.config"));
            // A sliding expiration drops the entry after 10 minutes without access. The Web.config
            // dependency also drops it when that file changes. Cache.Add leaves an existing key
            // unchanged.
            TimeSpan duration = new TimeSpan(0, 10, 0);
            HttpContext.Current.Cache.Add(astoriaQuery, responseData, cd, Cache.NoAbsoluteExpiration, duration, CacheItemPriority.Normal, null);
            
        }


        /// <summary>
        /// returns response from cache
        /// </summary>
        /// <returns>query response from cache</returns>
        private string getFromCache()
        {
            return _cachedQueryResponse;
        }

        /// <summary>
        /// Mark the handler which can not be pooled
        /// </summary>
        public bool IsReusable
        {
            // Returning false keeps ASP.NET from reusing this instance, so _cachedQueryResponse is
            // never shared between requests.
            get { return false; }
        }


        
    }
}
