/*
 * Sends three form-encoded POST requests (sign-in, registration and profile lookup) to an identity
 * service whose base address comes from JanrainUrl, and prints each raw response body. Each method
 * builds its own RestSharp client and request from fixed values and runs synchronously. No state
 * passes between the methods, and Main ignores the strings they return.
 */
using System;

namespace ConsoleApp1
{
    class Program
    {
        /// <summary>
        /// The environment variable is read on every access, so each request uses its current
        /// value, and the fallback address is used when JANRAIN_URL is unset. Paths are appended
        /// directly, so the base address must not end in a slash.
        /// </summary>
        static string JanrainUrl => Environment.GetEnvironmentVariable("JANRAIN_URL") ?? "https://tenant.us-dev.example";

        static void Main(string[] args)
        {
            Console.WriteLine("Hello !");
            // The calls run in this order, but none feeds another: the profile lookup sends its
            // own token, not one obtained from sign-in.
            SignInviaJanrain();
            RegisterToJanrain();
            ViewProfile();
        }


        /// <summary>
        /// Submits registrationForm with fixed personal details and credentials, and returns the
        /// response body unparsed.
        /// </summary>
        public static string RegisterToJanrain()
        {

            var client_id = "<client-id>";
            var redirect_uri = "https://localhost";
            var client_secret = "<client-secret>";

            var postalCode = "12345";
            var client = new RestSharp.RestClient(JanrainUrl + "/oauth/register_native_traditional");

            // With POST, each AddParameter value below is sent in the request body rather than in
            // the URL.
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            request.AddParameter("locale", "en-US");
            request.AddParameter("language", "en-US");
            request.AddParameter("client_id", client_id);
            request.AddParameter("redirect_uri", redirect_uri);
            // This flow and flow_version pair is identical to the one sent by SignInviaJanrain.
            request.AddParameter("flow", "almevel_dev");
            request.AddParameter("flow_version", "20180618221022449656");
            request.AddParameter("response_type", "code_and_token");
            request.AddParameter("form", "registrationForm");
            request.AddParameter("firstName", "Jane");
            request.AddParameter("lastName", "Doe");
            request.AddParameter("emailAddress", "jane.doe@mail.example");
            request.AddParameter("newPassword", "<password>");
            request.AddParameter("addressPostalCode", postalCode);
            request.AddParameter("dependentBirthday", "1992-8-13");
            request.AddParameter("globalOpt_optId", "123");
            request.AddParameter("globalOpt_optStatus", "false");
            request.AddParameter("client_secret", client_secret);
            // Execute blocks until the call completes, and Content holds the response body as
            // text.
            RestSharp.IRestResponse response = client.Execute(request);
            var content = response.Content; // raw content as string
            Console.WriteLine(content);
            return content;
        }

        /// <summary>
        /// Posts a fixed access token to the entity endpoint and returns whatever body comes back.
        /// </summary>
        public static string ViewProfile()
        {
            var accesstoken = "<access-token>";
            var client = new RestSharp.RestClient(JanrainUrl + "/entity");
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            // Only this method sets the content type explicitly; the other two send no such
            // header.
            request.AddHeader("content-type", "application/x-www-form-urlencoded");
            request.AddParameter("access_token", accesstoken);
            RestSharp.IRestResponse response = client.Execute(request);
            var content = response.Content; // raw content as string
            Console.WriteLine(content);
            return content;
        }
        /// <summary>
        /// Submits signInForm with an email address and password, prints the response body and
        /// returns it.
        /// </summary>
        public static string SignInviaJanrain()
        {

            var client_id = "<client-id>";
            var redirect_uri = "https://localhost";
            var client = new RestSharp.RestClient(JanrainUrl + "/oauth/auth_native_traditional");

            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            request.AddParameter("locale", "en-US");
            request.AddParameter("language", "en-US");
            request.AddParameter("client_id", client_id);
            request.AddParameter("flow", "almevel_dev");
            request.AddParameter("flow_version", "20180618221022449656");
            request.AddParameter("response_type", "code_and_token");
            request.AddParameter("form", "signInForm");
            request.AddParameter("signInEmailAddress", "jane.doe@mail.example");
            request.AddParameter("currentPassword", "<password>");
            request.AddParameter("redirect_uri", redirect_uri);
            RestSharp.IRestResponse response = client.Execute(request);
            var content = response.Content; // raw content as string
            Console.WriteLine(content);

            return content;
        }
    }
}
