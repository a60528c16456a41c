using System;
using System.Net;
using RestSharp;
namespace Renverel.Azure
{
    /// <summary>
    /// Transform restSharp's IRestResponse to Azure Response
    /// </summary>
    public class AzureResponse<T>
    {
        public HttpStatusCode StatusCode { get; private set; }
        /// <summary>
        /// StatusDescription
        /// </summary>
        public string StatusDescription { get; private set; }
        /// <summary>
        /// Status 
        /// </summary>
        public AzureResponseStatus Status { get; private set; }
        public string Error { get; private set; }
        /// <summary>
        /// _ResponseData
        /// </summary>
        public T ResponseData { get; internal set; }

        /// <summary>
        /// handle
        /// </summary>
        public RestRequestAsyncHandle handle { get; internal set; }


        /// <summary>
        /// Reports 200 OK whatever status is passed in.
        /// </summary>
        public AzureResponse(AzureResponseStatus status, T responseData)
        {
            Status = status;
            StatusCode = HttpStatusCode.OK;
            StatusDescription = "200 OK";
            ResponseData = responseData;

        }
        /// <summary>
        /// AzureResponse Constructor
        /// </summary>
        public AzureResponse(IRestResponse response)
        {
            // Responses built from an IRestResponse always have Status Failure, and ResponseData
            // stays default.
            Error = response.ErrorMessage;
            SetStatus(response);
            Status = AzureResponseStatus.Failure;


        }/// <summary>
        /// AzureResponse constructor when there is an exception.
        /// </summary>
        public AzureResponse(Exception exception)
        {
            // StatusCode is BadRequest, and Error carries the exception message followed by its
            // stack trace.
            StatusCode = HttpStatusCode.BadRequest;
            StatusDescription = "An Exception was thrown.  Check \"Error\" property for description.";
            Error = exception.Message + "\n" + exception.StackTrace;
            Status = AzureResponseStatus.Failure;


        }
        /// <summary>
        /// Set Response Status.
        /// </summary>
        private void SetStatus(IRestResponse response)
        {
            StatusCode = response.StatusCode;
            StatusDescription = response.StatusDescription;
        }

    }
    /// <summary>
    /// AzureManager assigns this to the client after a successful login.
    /// </summary>
    public class MobileServiceUser
    {
        public MobileServiceUser()
        {
        }

        /// <summary>
        /// Gets the AuthenticationToken.
        /// </summary>
        public string AuthenticationToken
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the UserId.
        /// </summary>
        public string UserId
        {
            get;
            set;
        }
    }
}
