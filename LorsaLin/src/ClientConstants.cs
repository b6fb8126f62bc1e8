/*
 * Holds the client's fixed settings in nested structs that act only as name groups for static and
 * constant values. Client copies BaseApi and DefaultBufferSize into its own fields when it is
 * built. Doc, Parameter and Login share the same resource path and status codes. Parameter and
 * Login differ in their EN_REQ_ACTION value, and Doc has none.
 */
using System;
using DalraRel;

namespace LorsaLin
{
    public class ClientConstants
    {
        public ClientConstants()
        {
        }

        public struct BaseEndpoint
        {
            public static string BaseApi
            {
                get
                {
                    return "http://" + SessionManager.ServerIP + ":" + SessionManager.ServerPort;
                }
            }

            public static readonly string AuthenticationApi = "TODO";

            public static readonly string BaseRequestApi = "/api.php?";
        }

        public struct Configuration
        {
            /// <summary>
            /// 4096000 bytes, about 3.9 MiB; Client applies it as
            /// HttpClient.MaxResponseContentBufferSize.
            /// </summary>
            public static readonly long DefaultBufferSize = 4096000;
        }

        public struct Doc
        {
            public struct HeaderKey
            {
                public static readonly string Authorization = "";
                public static readonly string UserId = "";
            }

            public struct Resource
            {
                /// <summary>
                /// Initialized from BaseRequestApi, so changing that value moves the Doc, Parameter
                /// and Login paths together.
                /// </summary>
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;
                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }
            }
        }

        public struct Parameter
        {
            /// <summary>
            /// A compile-time constant, so it can be used in switch case labels.
            /// </summary>
            public const EN_REQ_ACTION Action = EN_REQ_ACTION.GETPARAMETER;
            public struct HeaderKey
            {
                public static readonly string Authorization = "";
                public static readonly string UserId = "";
            }

            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;
                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }
            }
        }

        public struct Login
        {
            public const EN_REQ_ACTION Action = EN_REQ_ACTION.LOGIN;
            public struct HeaderKey
            {
                public static readonly string Authorization = "";
                public static readonly string UserId = "";
            }

            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;
                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }
            }
        }
    }
}
