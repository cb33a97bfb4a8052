/*
 * Defines an HttpException base and four subclasses for not-found, OAuth, security and web
 * failures, and each subclass only forwards to the matching base constructor. HttpException keeps
 * an HttpResponseCode and a copy of its message in public fields. RestServiceCall throws these
 * types when it handles a failed response, and RestSupport builds OAuthException from a 400 body.
 * A caller can therefore catch HttpException to handle all of them and read HttpResponseCode to
 * tell the cases apart.
 */
using Inspection.Management.Models.Enums;
using System;

namespace Inspection.Management.Services.Helpers.CustomExceptions
{
    public class HttpException : Exception
    {
        /// <summary>
        /// Holds the same text as Exception.Message when a constructor that takes a message is
        /// used, and stays null after the parameterless constructor.
        /// </summary>
        public string HttpResponseMessage;
        /// <summary>
        /// The message-only and parameterless constructors leave this at the enum's default value,
        /// so only the constructors that take a code set one.
        /// </summary>
        public HttpResponseCode HttpResponseCode;

        public HttpException(HttpResponseCode httpResponseCode, string message) : base(message)
        {
            HttpResponseCode = httpResponseCode;
            HttpResponseMessage = message;
        }

        /// <summary>
        /// InnerException carries the underlying cause, such as the server's response body that
        /// RestServiceCall wraps in a plain Exception.
        /// </summary>
        public HttpException(HttpResponseCode httpResponseCode, string message, Exception innerException) : base(message, innerException)
        {
            HttpResponseCode = httpResponseCode;
            HttpResponseMessage = message;
        }
        public HttpException(string message) : base(message)
        {
            HttpResponseMessage = message;
        }
        public HttpException()
        {
        }
    }
    /// <summary>
    /// RestServiceCall throws this for HTTP 404 and passes the server's body text as the message.
    /// </summary>
    public class HttpNotFoundException : HttpException
    {
        public HttpNotFoundException(HttpResponseCode httpResponseCode, string message) : base(httpResponseCode, message)
        {
        }

        public HttpNotFoundException(HttpResponseCode httpResponseCode, string message, Exception innerException) : base(httpResponseCode, message, innerException)
        {
        }

        public HttpNotFoundException(string message) : base(message)
        {
        }

        public HttpNotFoundException()
        {
        }
    }
    public class OAuthException : HttpException
    {
        public OAuthException()
        {
        }
        public OAuthException(string message)
            : base(message)
        {
        }

        public OAuthException(HttpResponseCode httpResponseCode, string message) : base(httpResponseCode, message)
        {
        }

        public OAuthException(HttpResponseCode httpResponseCode, string message, Exception innerException) : base(httpResponseCode, message, innerException)
        {
        }
    }
    public class SecurityException : HttpException
    {
        public SecurityException()
        {
        }

        public SecurityException(string message) : base(message)
        {
        }

        public SecurityException(HttpResponseCode httpResponseCode, string message) : base(httpResponseCode, message)
        {
        }

        public SecurityException(HttpResponseCode httpResponseCode, string message, Exception innerException) : base(httpResponseCode, message, innerException)
        {
        }
    }
    public class WebException : HttpException
    {
        public WebException()
        {
        }

        public WebException(string message) : base(message)
        {
        }

        public WebException(HttpResponseCode httpResponseCode, string message) : base(httpResponseCode, message)
        {
        }

        public WebException(HttpResponseCode httpResponseCode, string message, Exception innerException) : base(httpResponseCode, message, innerException)
        {
        }
    }
}
