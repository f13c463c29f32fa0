using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.SharePoint.Linq;

public class SharePointLists : DataContext
{
        public SharePointLists(string requestUrl)
                : base(requestUrl)
        {
        }
        [ListAttribute(Name= "Länder")]
        public EntityList<Land> Laender
        {
                get
                {
                        return this.GetList<Land>("Länder");
                }
        }
        [ListAttribute(Name= "Städte")]
        public EntityList<Stadt> Staedte
        {
                get
                {
                        return this.GetList<Stadt>("Städte");
                }
        }
}

[DerivedEntityClassAttribute(Type=typeof(Land))]
[ContentTypeAttribute(Name="Element", Id="0x01")]
[DerivedEntityClassAttribute(Type=typeof(Stadt))]
public partial class Element : ITrackEntityState, ITrackOriginalValues, INotifyPropertyChanged, INotifyPropertyChanging
{
        private Nullable<int> _iD;
        private Nullable<int> _version;
        private string _pfad;
        private EntityState _entityState;
        private IDictionary<string, object> _originalValues;
        private string _titel;

        EntityState ITrackEntityState.EntityState
        {
                get
                {
                        return this._entityState;
                }
                set
                {
                        if ((value != this._entityState))
                        {
                                this._entityState = value;
                        }
                }
        }

        IDictionary<string, object> ITrackOriginalValues.OriginalValues
        {
                get
                {
                        if ((null == this._originalValues))
                        {
                                this._originalValues = new Dictionary<string, object>();
                        }
                        return this._originalValues;
                }
        }

        public Element()
        {
        }
        [ColumnAttribute(Name="ID", Storage="_iD", ReadOnly=true, FieldType="Counter")]
        public Nullable<int> ID
        {
                get
                {
                        return this._iD;
                }
                set
                {
                        if ((value != this._iD))
                        {
                                this.OnPropertyChanging("ID", this._iD);
                                this._iD = value;
                                this.OnPropertyChanged("ID");
                        }
                }
        }
        [ColumnAttribute(Name="owshiddenversion", Storage="_version", ReadOnly=true, FieldType="Integer")]
        public Nullable<int> Version
        {
                get
                {
                        return this._version;
                }
                set
                {
                        if ((value != this._version))
                        {
                                this.OnPropertyChanging("Version", this._version);
                                this._version = value;
                                this.OnPropertyChanged("Version");
                        }
                }
        }
        [ColumnAttribute(Name="FileDirRef", Storage="_pfad", ReadOnly=true, FieldType="Lookup", IsLookupValue=true)]
        public string Pfad
        {
                get
                {
                        return this._pfad;
                }
                set
                {
                        if ((value != this._pfad))
                        {
                                this.OnPropertyChanging("Pfad", this._pfad);
                                this._pfad = value;
                                this.OnPropertyChanged("Pfad");
                        }
                }
        }
        [ColumnAttribute(Name="Title", Storage="_titel", Required=true, FieldType="Text")]
        public virtual string Titel
        {
                get
                {
                        return this._titel;
                }
                set
                {
                        if ((value != this._titel))
                        {
                                this.OnPropertyChanging("Titel", this._titel);
                                this._titel = value;
                                this.OnPropertyChanged("Titel");
                        }
                }
        }
        private PropertyChangedEventHandler _propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
                add
                {
					PropertyChangedEventHandler eh2;
					PropertyChangedEventHandler eh = this._propertyChanged;
					do
					{
						eh2 = eh;
						PropertyChangedEventHandler eh3 = (PropertyChangedEventHandler)System.Delegate.Combine(eh2, value);
						eh = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, eh3, eh2);
					}
					while ((eh != eh2));
                }
                remove
                {
					PropertyChangedEventHandler eh2;
					PropertyChangedEventHandler eh = this._propertyChanged;
					do
					{
						eh2 = eh;
						PropertyChangedEventHandler eh3 = (PropertyChangedEventHandler)System.Delegate.Remove(eh2, value);
						eh = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, eh3, eh2);
					}
					while ((eh != eh2));
                }
        }
        private PropertyChangingEventHandler _propertyChanging;

        public event PropertyChangingEventHandler PropertyChanging
        {
                add
                {
					PropertyChangingEventHandler eh2;
					PropertyChangingEventHandler eh = this._propertyChanging;
					do
					{
						eh2 = eh;
						PropertyChangingEventHandler eh3 = (PropertyChangingEventHandler)System.Delegate.Combine(eh2, value);
						eh = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, eh3, eh2);
					}
					while ((eh != eh2));
                }
                remove
                {
					PropertyChangingEventHandler eh2;
					PropertyChangingEventHandler eh = this._propertyChanging;
					do
					{
						eh2 = eh;
						PropertyChangingEventHandler eh3 = (PropertyChangingEventHandler)System.Delegate.Remove(eh2, value);
						eh = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, eh3, eh2);
					}
					while ((eh != eh2));
                }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
                if ((null != this._propertyChanged))
                {
                        this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
        }

        protected virtual void OnPropertyChanging(string propertyName, object value)
        {
                if ((null == this._originalValues))
                {
                        this._originalValues = new Dictionary<string, object>();
                }
                if (!this._originalValues.ContainsKey(propertyName))
                {
                        this._originalValues.Add(propertyName, value);
                }
                if ((null != this._propertyChanging))
                {
                        this._propertyChanging(this, new PropertyChangingEventArgs(propertyName));
                }
        }
}


[ContentTypeAttribute(Name="Element", Id="0x01", List="Länder")]
public partial class Land : Element
{

        private EntitySet<Stadt> _stadt;

        public Land()
        {
                this._stadt = new EntitySet<Stadt>();
                this._stadt.OnSync += new EventHandler<AssociationChangedEventArgs<Stadt>>(this.OnStadtSync);
                this._stadt.OnChanged += new EventHandler(this.OnStadtChanged);
                this._stadt.OnChanging += new EventHandler(this.OnStadtChanging);
        }

        [AssociationAttribute(Name="Land", Storage="_stadt", ReadOnly=true, MultivalueType=AssociationType.Backward, List="Städte")]
        public EntitySet<Stadt> Stadt
        {
                get
                {
                        return this._stadt;
                }
                set
                {
                        this._stadt.Assign(value);
                }
        }

        private void OnStadtChanging(object sender, System.EventArgs e)
        {
                this.OnPropertyChanging("Stadt", this._stadt.Clone());
        }

        private void OnStadtChanged(object sender, System.EventArgs e)
        {
                this.OnPropertyChanged("Stadt");
        }

        private void OnStadtSync(object sender, AssociationChangedEventArgs<Stadt> e)
        {
                if ((AssociationChangedState.Added == e.State))
                {
                        e.Item.Land = this;
                }
                else
                {
                        e.Item.Land = null;
                }
        }
}

[ContentTypeAttribute(Name="Element", Id="0x01", List="Städte")]
public  partial class Stadt : Element
{

        private EntityRef<Land> _land;

        public Stadt()
        {
                this._land = new EntityRef<Land>();
                this._land.OnSync += new EventHandler<AssociationChangedEventArgs<Land>>(this.OnLandSync);
                this._land.OnChanged += new EventHandler(this.OnLandChanged);
                this._land.OnChanging += new EventHandler(this.OnLandChanging);
        }

        [AssociationAttribute(Name="Land", Storage="_land", MultivalueType=AssociationType.Single, List="Länder")]
        public Land Land
        {
                get
                {
                        return this._land.GetEntity();
                }
                set
                {
                        this._land.SetEntity(value);
                }
        }

        private void OnLandChanging(object sender, System.EventArgs e)
        {
                this.OnPropertyChanging("Land", this._land.Clone());
        }

        private void OnLandChanged(object sender, System.EventArgs e)
        {
                this.OnPropertyChanged("Land");
        }

        private void OnLandSync(object sender, AssociationChangedEventArgs<Land> e)
        {
                if ((AssociationChangedState.Added == e.State))
                {
                        e.Item.Stadt.Add(this);
                }
                else
                {
                        e.Item.Stadt.Remove(this);
                }
        }
}
