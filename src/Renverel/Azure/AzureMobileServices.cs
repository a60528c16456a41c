using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using Linq2Rest.Provider.Writers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Renverel.Azure
{
    /// <summary>
    /// A mobile service over its REST protocol: the table of type T is tables/&lt;T's name&gt;
    /// (GET to read, with $filter for Where; POST to insert; GET, PATCH and DELETE on /{id}),
    /// sign-in is POST login/&lt;provider&gt;. Every request carries the application key; once
    /// signed in, the user's token too. Requests run asynchronously; a callback is posted to the
    /// caller's SynchronizationContext when it has one, else it runs on the thread that got the reply.
    /// </summary>
    public class AzureMobileServices : IAzureMobileServices
    {
        private readonly RestClient client;
        private readonly string applicationKey;

        public bool LoggingEnabled { get; set; }

        /// <summary>
        /// The signed-in user; LoginAsync sets it on success.
        /// </summary>
        public MobileServiceUser User { get; set; }

        public AzureMobileServices(string url, string applicationKey)
        {
            client = new RestClient(url.EndsWith("/") ? url : url + "/");
            this.applicationKey = applicationKey;
        }

        public bool Initialised()
        {
            return client != null;
        }

        public void Insert<T>(T item, Action<AzureResponse<T>> callback = null) where T : class
        {
            string id;
            Send(Request(Method.POST, Table<T>(), Body(item, out id)), content => Populate(item, content), callback);
        }

        public void Update<T>(T item, Action<AzureResponse<T>> callback = null) where T : class
        {
            string id;
            JObject body = Body(item, out id);
            Send(Request(Method.PATCH, Table<T>() + "/" + id, body), content => Populate(item, content), callback);
        }

        public void Delete<T>(T item, Action<AzureResponse<object>> callback = null) where T : class
        {
            string id;
            Body(item, out id);
            Send(Request(Method.DELETE, Table<T>() + "/" + id, null), content => (object)null, callback);
        }

        public void Lookup<T>(int id, Action<AzureResponse<T>> callback) where T : class
        {
            Send(Request(Method.GET, Table<T>() + "/" + id, null), JsonConvert.DeserializeObject<T>, callback);
        }

        public void Read<T>(Action<AzureResponse<List<T>>> callback) where T : class
        {
            Send(Request(Method.GET, Table<T>(), null), JsonConvert.DeserializeObject<List<T>>, callback);
        }

        public void Where<T>(Expression<Func<T, bool>> predicate, Action<AzureResponse<List<T>>> callback) where T : class
        {
            RestRequest request = Request(Method.GET, Table<T>(), null);
            request.AddQueryParameter("$filter", FilterExpressionWriter.Write(predicate));
            Send(request, JsonConvert.DeserializeObject<List<T>>, callback);
        }

        public void LoginAsync(AuthenticationProvider provider, string Token, Action<AzureResponse<MobileServiceUser>> callback)
        {
            JObject body = new JObject(new JProperty("access_token", Token));
            Send(Request(Method.POST, "login/" + provider.ToString().ToLowerInvariant(), body), content =>
            {
                JObject reply = JObject.Parse(content);
                User = new MobileServiceUser
                {
                    UserId = (string)reply["user"]["userId"],
                    AuthenticationToken = (string)reply["authenticationToken"]
                };
                return User;
            }, callback);
        }

        private static string Table<T>()
        {
            return "tables/" + typeof(T).Name;
        }

        /// <summary>
        /// The item as JSON without its id (the service assigns ids and takes them from the path).
        /// </summary>
        private static JObject Body(object item, out string id)
        {
            JObject json = JObject.FromObject(item);
            JProperty idProperty = json.Properties().FirstOrDefault(p => string.Equals(p.Name, "id", StringComparison.OrdinalIgnoreCase));
            id = idProperty == null ? null : idProperty.Value.ToString();
            if (idProperty != null)
            {
                idProperty.Remove();
            }
            return json;
        }

        /// <summary>
        /// The service's copy of the item is written back into it, so the caller's object gets its id.
        /// </summary>
        private static T Populate<T>(T item, string content)
        {
            JsonConvert.PopulateObject(content, item);
            return item;
        }

        private RestRequest Request(Method method, string resource, JObject body)
        {
            RestRequest request = new RestRequest(resource, method);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("X-ZUMO-APPLICATION", applicationKey);
            if (User != null && !string.IsNullOrEmpty(User.AuthenticationToken))
            {
                request.AddHeader("X-ZUMO-AUTH", User.AuthenticationToken);
            }
            if (body != null)
            {
                request.AddParameter("application/json", body.ToString(Formatting.None), ParameterType.RequestBody);
            }
            return request;
        }

        private void Send<T>(RestRequest request, Func<string, T> read, Action<AzureResponse<T>> callback)
        {
            if (LoggingEnabled)
            {
                UnityEngine.Debug.Log("AzureMobileServices " + request.Method + " " + client.BuildUri(request));
            }
            SynchronizationContext context = SynchronizationContext.Current;
            client.ExecuteAsync(request, (response, handle) =>
            {
                AzureResponse<T> result = ToResponse(response, read);
                result.handle = handle;
                if (callback == null)
                {
                    return;
                }
                if (context != null)
                {
                    context.Post(state => callback(result), null);
                }
                else
                {
                    callback(result);
                }
            });
        }

        /// <summary>
        /// A 2xx reply whose body reads is a Success carrying the data; any other reply, or none, is
        /// a Failure with the status code; a body that does not read is a Failure with the exception.
        /// </summary>
        private static AzureResponse<T> ToResponse<T>(IRestResponse response, Func<string, T> read)
        {
            int code = (int)response.StatusCode;
            if (response.ResponseStatus != ResponseStatus.Completed || code < 200 || code > 299)
            {
                return new AzureResponse<T>(response);
            }
            try
            {
                return new AzureResponse<T>(AzureResponseStatus.Success, read(response.Content));
            }
            catch (Exception e)
            {
                return new AzureResponse<T>(e);
            }
        }
    }
}
