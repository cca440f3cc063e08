/*
 * Builds RestClient request helpers from a shared base address and fills them through chainable
 * extension methods for method, JSON body, form fields, multipart sections and headers. SetBaseUri
 * must run before CreateRequestHelper, which returns null until then. ServerRequestData is a small
 * method-and-path pair with a copy method.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Proyecto26;
using UnityEngine.Networking;

namespace ZALVIVIA.Networking
{
    public static class RequestHelperFactory
    {
        private static Uri _baseUri;
	    
        public static void SetBaseUri(string uri)
        {
            // An invalid or relative string makes new Uri throw; null or empty clears the base.
            _baseUri = !string.IsNullOrEmpty(uri) ? new Uri(uri) : null;
        }

        public static RequestHelper CreateRequestHelper(string uriPath)
        {
            if (string.IsNullOrEmpty(uriPath))
                return null;
		    
            if (_baseUri == null)
            {
                UnityEngine.Debug.LogError($"[{typeof(RequestHelperFactory)}] Not completed base URI");
                return null;
            }

            // Resolves uriPath against the base by standard relative rules: base path /api/ plus
            // users gives /api/users, base /api plus users gives /users, and a path starting with
            // / replaces the base path.
            return new RequestHelper
            {
                Uri = new Uri(_baseUri, uriPath).AbsoluteUri
            };
        }

        public static RequestHelper AddBody(this RequestHelper helper, object data)
        {
            // The Newtonsoft JSON of the object becomes the whole body text.
            helper.BodyString = JsonConvert.SerializeObject(data);
            return helper;
        }

        public static RequestHelper SetMethod(this RequestHelper helper, HttpMethod method)
        {
            // The enum member name becomes the method string.
            helper.Method = method.ToString();
            return helper;
        }

        public static RequestHelper AddSimpleForm(this RequestHelper helper, string key, string value)
        {
            CheckSimpleForm(helper);

            // A repeated key overwrites the earlier value instead of adding a second field.
            if (helper.SimpleForm.ContainsKey(key))
            {
                helper.SimpleForm[key] = value;
            }
            else
            {
                helper.SimpleForm.Add(key, value);
            }
		
            return helper;
        }
	    
        public static RequestHelper AddFormSection(this RequestHelper helper, IMultipartFormSection section)
        {
            CheckFormSections(helper);

            helper.FormSections.Add(section);
		
            return helper;
        }
	    
        public static RequestHelper AddSimpleForm(this RequestHelper helper, IDictionarySerializable data)
        {
            try
            {
                // The whole dictionary is built before any field is added, so if conversion
                // throws, the helper comes back with no fields from data. Null values are skipped.
                foreach (var keyValue in data.GetSerializableDictionary())
                {
                    if (keyValue.Value != null)
                    {
                        AddSimpleForm(helper, keyValue.Key, keyValue.Value);
                    }
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError($"Cant serialize/deserialize this object [{data.GetType()}]\n{e.Message}");
            }

            return helper;
        }

        private static void CheckSimpleForm(RequestHelper helper)
        {
            if (helper.SimpleForm == null)
            {
                helper.SimpleForm = new Dictionary<string, string>();
            }
        }
	    
        private static void CheckFormSections(RequestHelper helper)
        {
            if (helper.FormSections == null)
            {
                helper.FormSections = new List<IMultipartFormSection>();
            }
        }
		
        public static RequestHelper AddHeader(this RequestHelper helper, string key, string value)
        {
            // Later values for a key overwrite earlier ones.
            if (helper.Headers.ContainsKey(key))
            {
                helper.Headers[key] = value;
            }
            else
            {
                helper.Headers.Add(key, value);
            }
		
            return helper;
        }
    }

    public class ServerRequestData
    {
        public HttpMethod Method;
        public string Path;

        /// <summary>
        /// Copies both fields into a new instance, so changes to the copy leave the original
        /// untouched.
        /// </summary>
        public ServerRequestData GetClone()
        {
            return new ServerRequestData
            {
                Method = Method,
                Path = Path
            };
        }
    }
}
