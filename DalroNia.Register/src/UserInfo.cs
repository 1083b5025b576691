using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DalroNia.Register
{
    public enum UserType
    {
        None,
        Clerk,
        Manager
    }

    /// <summary>
    /// The user logged in to the web application, as its page's UserInfoXml data island tells.
    /// </summary>
    public class UserInfo
    {
        public static UserInfo Current { get; private set; }

        public bool IsLoggedIn { get; private set; }
        public string UserName { get; private set; }
        public List<string> Roles { get; private set; }
        public UserType UserType { get; private set; }

        public static void Clear()
        {
            Current = null;
        }

        /// <summary>
        /// Reads the data island wrapped in a root element:
        /// &lt;root&gt;&lt;UserName/&gt;&lt;IsLoggedIn/&gt;&lt;UserType/&gt;&lt;Roles&gt;&lt;Role/&gt;...&lt;/Roles&gt;&lt;/root&gt;.
        /// </summary>
        public static void Set(XmlDocument xmlDoc)
        {
            XmlElement root = xmlDoc.DocumentElement;
            UserType userType;
            Enum.TryParse(root["UserType"]?.InnerText, true, out userType);
            Current = new UserInfo
            {
                UserName = root["UserName"]?.InnerText ?? "",
                IsLoggedIn = string.Equals(root["IsLoggedIn"]?.InnerText.Trim(), "true", StringComparison.OrdinalIgnoreCase),
                UserType = userType,
                Roles = root.SelectNodes("Roles/Role").Cast<XmlNode>().Select(o => o.InnerText).ToList()
            };
        }
    }
}
