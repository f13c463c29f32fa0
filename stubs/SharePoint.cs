// Stand-in for SharePoint's server object model: the site, its web, lists, items, fields, users and
// content types. Every SPSite reads the content file that plays the content database (web.config's
// appSetting "ContentFile"); Update() writes an object back to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Xml.Linq;
using Microsoft.SharePoint.Permissions;

namespace Microsoft.SharePoint
{
    internal static class ContentStore
    {
        static readonly object Gate = new object();

        static string File
        {
            get
            {
                string file = ConfigurationManager.AppSettings["ContentFile"];
                return file.StartsWith("~/") ? System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, file.Substring(2)) : file;
            }
        }

        internal static XElement Load()
        {
            lock (Gate) return XDocument.Load(File).Root;
        }

        // Writes the element's attributes, and its children of the kinds named, over its counterpart
        // in the file; an element that the file lacks yet is added under its parent.
        internal static void Write(XElement element, params string[] kinds)
        {
            lock (Gate)
            {
                XDocument doc = XDocument.Load(File);
                XElement target = Find(doc.Root, element);
                target.ReplaceAttributes(element.Attributes());
                foreach (string kind in kinds)
                {
                    target.Elements(kind).Remove();
                    target.Add(element.Elements(kind));
                }
                doc.Save(File);
            }
        }

        static XElement Find(XElement root, XElement element)
        {
            if (element.Parent == null)
                return root;
            XElement parent = Find(root, element.Parent);
            XElement found = parent.Elements(element.Name).FirstOrDefault(e => (string)e.Attribute("id") == (string)element.Attribute("id"));
            if (found == null)
                parent.Add(found = new XElement(element.Name));
            return found;
        }

        internal static int NextId(XElement parent, string kind)
        {
            return parent.Elements(kind).Select(e => (int)e.Attribute("id")).DefaultIfEmpty(0).Max() + 1;
        }
    }

    public class SPContext
    {
        public SPSite Site { get; private set; }
        public SPWeb Web { get; private set; }

        // The context of the current request: a page's, or a service call's.
        public static SPContext Current
        {
            get
            {
                HttpContext http = HttpContext.Current;
                if (http == null)
                    return OperationContext.Current == null ? null : Open();
                SPContext context = http.Items[typeof(SPContext)] as SPContext;
                if (context == null)
                    http.Items[typeof(SPContext)] = context = Open();
                return context;
            }
        }

        static SPContext Open()
        {
            SPSite site = new SPSite(SPSite.RequestUrl());
            return new SPContext { Site = site, Web = site.RootWeb };
        }
    }

    public class SPSite : IDisposable
    {
        internal readonly XElement Root = ContentStore.Load();
        readonly string login;
        SPWeb rootWeb;

        public SPSite(string requestUrl) : this(requestUrl, null) { }

        /// <summary>
        /// The id is ignored and the site is the current request's, whereas SharePoint opens the
        /// site collection with that ID.
        /// </summary>
        public SPSite(Guid id) : this(RequestUrl(), null) { }

        /// <summary>
        /// The token's user is used, but the id is ignored just as in the constructor above, so the
        /// site is always the current request's.
        /// </summary>
        public SPSite(Guid id, SPUserToken userToken) : this(RequestUrl(), userToken.LoginName) { }

        SPSite(string url, string login)
        {
            Url = url.TrimEnd('/');
            this.login = login ?? SPIdentity.CurrentLogin((string)Root.Attribute("signedIn"));
        }

        internal static string RequestUrl()
        {
            Uri uri = HttpContext.Current != null ? HttpContext.Current.Request.Url : OperationContext.Current.IncomingMessageHeaders.To;
            return uri.GetLeftPart(UriPartial.Authority);
        }

        public Guid ID { get { return (Guid)Root.Attribute("id"); } }
        public string Url { get; private set; }
        public SPWeb RootWeb { get { return rootWeb ?? (rootWeb = OpenWeb()); } }

        /// <summary>
        /// This always returns the site's one web, whereas SharePoint's OpenWeb() opens the web
        /// named by the URL the site was opened with.
        /// </summary>
        public SPWeb OpenWeb()
        {
            return new SPWeb(this, login);
        }

        /// <summary>
        /// This releases nothing, while SharePoint's SPSite.Dispose frees the resources the site
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public class SPWeb : IDisposable
    {
        readonly SPSite site;
        readonly string login;
        internal XElement Element { get { return site.Root; } }

        internal SPWeb(SPSite site, string login)
        {
            this.site = site;
            this.login = login;
        }

        public string Url { get { return site.Url; } }
        public string Title { get { return (string)Element.Attribute("title"); } set { Element.SetAttributeValue("title", value); } }
        public string Description { get { return (string)Element.Attribute("description"); } set { Element.SetAttributeValue("description", value); } }
        public SPListCollection Lists { get { return new SPListCollection(this); } }
        public SPUserCollection SiteUsers { get { return new SPUserCollection(Element); } }
        public SPUser CurrentUser { get { return SiteUsers.Find(login); } }
        public SPContentTypeCollection AvailableContentTypes { get { return new SPContentTypeCollection(Element); } }

        // Adds the login to the site's users unless it is there already.
        public SPUser EnsureUser(string logonName)
        {
            SPUser user = SiteUsers.Find(logonName);
            if (user != null)
                return user;
            // Any login is accepted and its display name is the login itself, whereas SharePoint
            // resolves the account and throws for one it cannot find.
            XElement element = new XElement("user", new XAttribute("id", ContentStore.NextId(Element, "user")),
                new XAttribute("login", logonName), new XAttribute("name", logonName));
            Element.Add(element);
            ContentStore.Write(element);
            return new SPUser(element);
        }

        public void Update()
        {
            ContentStore.Write(Element);
        }

        /// <summary>
        /// This releases nothing, while SharePoint's SPWeb.Dispose frees the resources the web
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public class SPListCollection : IEnumerable
    {
        readonly SPWeb web;

        internal SPListCollection(SPWeb web)
        {
            this.web = web;
        }

        IEnumerable<SPList> All { get { return web.Element.Elements("list").Select(e => new SPList(web, e)); } }

        public SPList this[Guid id]
        {
            get { return All.FirstOrDefault(l => l.ID == id) ?? throw new ArgumentException("Die Liste " + id + " ist nicht vorhanden."); }
        }

        public SPList TryGetList(string listTitle)
        {
            return All.FirstOrDefault(l => l.Title == listTitle);
        }

        public IEnumerator GetEnumerator()
        {
            return All.GetEnumerator();
        }
    }

    public class SPList
    {
        internal readonly XElement Element;

        internal SPList(SPWeb web, XElement element)
        {
            ParentWeb = web;
            Element = element;
        }

        public SPWeb ParentWeb { get; private set; }
        public Guid ID { get { return (Guid)Element.Attribute("id"); } }
        public string Title { get { return (string)Element.Attribute("title"); } }
        public string Description { get { return (string)Element.Attribute("description"); } }
        public string ImageUrl { get { return (string)Element.Attribute("image"); } }
        public bool Hidden { get { return (bool?)Element.Attribute("hidden") ?? false; } }
        public DateTime Created { get { return (DateTime)Element.Attribute("created"); } }
        internal string RootFolderUrl { get { return (string)Element.Attribute("url"); } }
        /// <summary>
        /// This is always AllItems.aspx under the list's folder, whereas SharePoint gives the URL
        /// of whichever view is the list's default.
        /// </summary>
        public string DefaultViewUrl { get { return RootFolderUrl + "/AllItems.aspx"; } }
        public bool ContentTypesEnabled { get { return (bool?)Element.Attribute("contentTypes") ?? false; } set { Element.SetAttributeValue("contentTypes", value); } }
        public SPContentTypeCollection ContentTypes { get { return new SPContentTypeCollection(Element); } }
        public SPFieldCollection Fields { get { return new SPFieldCollection(Element); } }
        public SPListItemCollection Items { get { return new SPListItemCollection(this); } }

        public SPListItem GetItemById(int id)
        {
            return Items.Cast<SPListItem>().FirstOrDefault(i => i.ID == id) ?? throw new ArgumentException("Das Element " + id + " ist nicht vorhanden.");
        }

        // A new item, written to the content file by its Update().
        internal SPListItem AddItem()
        {
            XElement element = new XElement("item", new XAttribute("id", ContentStore.NextId(Element, "item")));
            Element.Add(element);
            return new SPListItem(this, element);
        }

        public void Update()
        {
            ContentStore.Write(Element, "contentType");
        }
    }

    public class SPListItemCollection : IEnumerable
    {
        readonly SPList list;

        internal SPListItemCollection(SPList list)
        {
            this.list = list;
        }

        public IEnumerator GetEnumerator()
        {
            return list.Element.Elements("item").Select(e => new SPListItem(list, e)).GetEnumerator();
        }
    }

    public class SPListItem
    {
        readonly XElement element;

        internal SPListItem(SPList list, XElement element)
        {
            ParentList = list;
            this.element = element;
        }

        public SPList ParentList { get; private set; }
        public int ID { get { return (int)element.Attribute("id"); } }
        public string Title { get { return (string)this["Title"]; } }

        // Values by the field's internal name; a field without a value gives null.
        public object this[string fieldName]
        {
            // Every value except ID comes back as a string, whereas SharePoint returns the field's
            // own type, such as a DateTime or a number.
            get { return fieldName == "ID" ? ID : (object)(string)element.Attribute(fieldName); }
            set { element.SetAttributeValue(fieldName, value); }
        }

        public void Update()
        {
            ContentStore.Write(element);
        }
    }

    public class SPField
    {
        readonly XElement element;

        internal SPField(XElement element)
        {
            this.element = element;
        }

        public Guid Id { get { return (Guid)element.Attribute("id"); } }
        public string InternalName { get { return (string)element.Attribute("name"); } }
    }

    public class SPFieldCollection
    {
        readonly XElement list;

        internal SPFieldCollection(XElement list)
        {
            this.list = list;
        }

        internal SPField Find(string name)
        {
            return list.Elements("field").Where(e => (string)e.Attribute("name") == name).Select(e => new SPField(e)).FirstOrDefault();
        }

        public SPField GetFieldByInternalName(string strName)
        {
            return Find(strName) ?? throw new ArgumentException("Das Feld \"" + strName + "\" ist nicht vorhanden.");
        }
    }

    public class SPUser
    {
        readonly XElement element;

        internal SPUser(XElement element)
        {
            this.element = element;
        }

        public int ID { get { return (int)element.Attribute("id"); } }
        public string LoginName { get { return (string)element.Attribute("login"); } }
        public string Name { get { return (string)element.Attribute("name"); } }
        public string Email { get { return (string)element.Attribute("email"); } }
        public bool IsSiteAdmin { get { return (bool?)element.Attribute("admin") ?? false; } }
        public SPUserToken UserToken { get { return new SPUserToken(LoginName); } }
    }

    public class SPUserToken
    {
        internal SPUserToken(string loginName)
        {
            LoginName = loginName;
        }

        internal string LoginName { get; private set; }
    }

    public class SPUserCollection
    {
        readonly XElement site;

        internal SPUserCollection(XElement site)
        {
            this.site = site;
        }

        internal SPUser Find(string loginName)
        {
            XElement user = site.Elements("user").FirstOrDefault(e => string.Equals((string)e.Attribute("login"), loginName, StringComparison.OrdinalIgnoreCase));
            return user == null ? null : new SPUser(user);
        }

        public SPUser this[string loginName]
        {
            get { return Find(loginName) ?? throw new ArgumentException("Der Benutzer " + loginName + " ist nicht vorhanden."); }
        }
    }

    public static class SPSecurity
    {
        public delegate void CodeToRunElevated();

        // Runs the code as the system account: sites opened inside it see that account as their user.
        public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode)
        {
            SPIdentity.Elevated++;
            try
            {
                secureCode();
            }
            finally
            {
                SPIdentity.Elevated--;
            }
        }
    }

    public class SPContentTypeId
    {
        readonly string id;

        public SPContentTypeId(string id)
        {
            this.id = id;
        }

        // A child id adds two hex digits, or "00" and a GUID's 32 digits, to its parent's.
        public SPContentTypeId Parent
        {
            get
            {
                int cut = id.Length >= 38 && id.Substring(id.Length - 34, 2) == "00" ? 34 : 2;
                return new SPContentTypeId(id.Length - cut < 2 ? "0x" : id.Substring(0, id.Length - cut));
            }
        }

        public int CompareTo(SPContentTypeId id)
        {
            return string.Compare(this.id, id.id, StringComparison.OrdinalIgnoreCase);
        }

        internal bool IsParentOf(SPContentTypeId child)
        {
            return child.id.StartsWith(id, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return id;
        }
    }

    public class SPContentType
    {
        internal readonly XElement Element;

        internal SPContentType(XElement element)
        {
            Element = element;
        }

        public SPContentTypeId Id { get { return new SPContentTypeId((string)Element.Attribute("id")); } }
    }

    public class SPContentTypeCollection
    {
        readonly XElement owner;

        internal SPContentTypeCollection(XElement owner)
        {
            this.owner = owner;
        }

        IEnumerable<SPContentType> All { get { return owner.Elements("contentType").Select(e => new SPContentType(e)); } }

        public SPContentType this[SPContentTypeId id]
        {
            get { return All.FirstOrDefault(c => c.Id.CompareTo(id) == 0); }
        }

        // The type itself or a child of it, else its nearest ancestor here.
        public SPContentTypeId BestMatch(SPContentTypeId contentTypeId)
        {
            return All.Select(c => c.Id).Where(c => contentTypeId.IsParentOf(c)).FirstOrDefault()
                ?? All.Select(c => c.Id).Where(c => c.IsParentOf(contentTypeId)).OrderByDescending(c => c.ToString().Length).FirstOrDefault()
                ?? new SPContentTypeId("0x");
        }

        // The list gets a child of the site's type, as SharePoint's lists do.
        public SPContentType Add(SPContentType contentType)
        {
            XElement element = new XElement(contentType.Element);
            element.SetAttributeValue("id", contentType.Id + "00" + Guid.NewGuid().ToString("N").ToUpperInvariant());
            owner.Add(element);
            return new SPContentType(element);
        }
    }

    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties) { }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; internal set; }
    }

    public class SPFeature
    {
        public object Parent { get; internal set; }
    }
}

namespace Microsoft.SharePoint.Permissions
{
    // Who the code runs as: the system account inside RunWithElevatedPrivileges, else the request's
    // signed-in user, else (outside a page request) the content file's signed-in user.
    public static class SPIdentity
    {
        public const string SystemAccount = @"SHAREPOINT\system";

        [ThreadStatic]
        internal static int Elevated;

        public static string CurrentLogin(string signedIn)
        {
            if (Elevated > 0)
                return SystemAccount;
            HttpContext http = HttpContext.Current;
            return http != null && http.User != null && http.User.Identity.Name != "" ? http.User.Identity.Name : signedIn;
        }
    }
}

namespace Microsoft.SharePoint.Security
{
    // Stand-in for the Windows sign-in: every request is signed in as the content file's signed-in
    // user.
    public class SignInModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) =>
            {
                string login = (string)ContentStore.Load().Attribute("signedIn");
                application.Context.User = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity(login, "NTLM"), new string[0]);
            };
        }

        public void Dispose() { }
    }
}
