/*
 * Maps an entry row to an Entity Framework entity with a Guid key, a title, the text in both RTF
 * and plain form, creation and change times, and the users who created and last changed it. It
 * sits at the centre of three many-to-many associations, Entry_Attachments1, Entry_Categories1 and
 * Entry_Tags1, each mirrored by an Entries collection on Attachments, Categories or Tags. Scalar
 * setters report each change to the context's tracker, and collection links are tracked as
 * relationship entries; draraRiaEntities.HasChanges counts both.
 */
namespace draraRia.DBLayer
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [EdmEntityTypeAttribute(NamespaceName="draraRiaModel", Name="Entries")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Entries : EntityObject
    {
        /// <summary>
        /// Sets only the key; the timestamps, user names and texts stay null, since nothing in this
        /// class fills them.
        /// </summary>
        public static Entries CreateEntries(global::System.Guid uID)
        {
            Entries entries = new Entries();
            entries.UID = uID;
            return entries;
        }
        
        private global::System.Guid _UID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid UID
        {
            get
            {
                return _UID;
            }
            set
            {
                // Reports a change only when the key actually differs, so reassigning the same
                // Guid is a no-op.
                if ((_UID != value))
                {
                    this.ReportPropertyChanging("UID");
                    this._UID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("UID");
                }
            }
        }

        /// <summary>
        /// Title text is optional; null is accepted like every string column here.
        /// </summary>
        private global::System.String _Titel;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Titel
        {
            get
            {
                return _Titel;
            }
            set
            {
                this.ReportPropertyChanging("Titel");
                this._Titel = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Titel");
            }
        }

        /// <summary>
        /// RTFText and PlainText are independent columns: setting one does not update the other,
        /// and nothing in this class derives one from the other.
        /// </summary>
        private global::System.String _RTFText;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String RTFText
        {
            get
            {
                return _RTFText;
            }
            set
            {
                this.ReportPropertyChanging("RTFText");
                this._RTFText = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("RTFText");
            }
        }

        private global::System.String _PlainText;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PlainText
        {
            get
            {
                return _PlainText;
            }
            set
            {
                this.ReportPropertyChanging("PlainText");
                this._PlainText = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PlainText");
            }
        }

        /// <summary>
        /// Both timestamps are nullable and change only when a caller assigns them; no code here
        /// stamps them automatically on save.
        /// </summary>
        private Nullable<global::System.DateTime> _TimeCreated;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> TimeCreated
        {
            get
            {
                return _TimeCreated;
            }
            set
            {
                this.ReportPropertyChanging("TimeCreated");
                this._TimeCreated = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("TimeCreated");
            }
        }

        private Nullable<global::System.DateTime> _TimeChanged;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> TimeChanged
        {
            get
            {
                return _TimeChanged;
            }
            set
            {
                this.ReportPropertyChanging("TimeChanged");
                this._TimeChanged = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("TimeChanged");
            }
        }

        /// <summary>
        /// UserCreated and UserChanged hold plain user-name text, not a link to another entity.
        /// </summary>
        private global::System.String _UserCreated;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String UserCreated
        {
            get
            {
                return _UserCreated;
            }
            set
            {
                this.ReportPropertyChanging("UserCreated");
                this._UserCreated = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserCreated");
            }
        }

        private global::System.String _UserChanged;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String UserChanged
        {
            get
            {
                return _UserChanged;
            }
            set
            {
                this.ReportPropertyChanging("UserChanged");
                this._UserChanged = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserChanged");
            }
        }

        /// <summary>
        /// Shares the Entry_Attachments1 association with Attachments.Entries, so linking an
        /// attachment here also lists this entry in that attachment's Entries. XmlIgnore and
        /// SoapIgnore keep it out of XML and SOAP output, while DataMember keeps it in
        /// data-contract output, where IsReference on the class keeps the entry-attachment cycle
        /// from repeating.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("draraRiaModel", "Entry_Attachments1", "Attachments")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Attachments> Attachments
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Attachments>("draraRiaModel.Entry_Attachments1", "Attachments");
            }
            set
            {
                // Null is ignored; only a non-null collection is handed to
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Attachments>("draraRiaModel.Entry_Attachments1", "Attachments", value);
                }
            }
        }

        /// <summary>
        /// Links to Categories.Entries through Entry_Categories1; an entry may belong to several
        /// categories, and a category may hold several entries.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("draraRiaModel", "Entry_Categories1", "Categories")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Categories> Categories
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Categories>("draraRiaModel.Entry_Categories1", "Categories");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Categories>("draraRiaModel.Entry_Categories1", "Categories", value);
                }
            }
        }

        /// <summary>
        /// Links to Tags.Entries through Entry_Tags1. Adding or removing a tag changes only the
        /// relationship, not Tags.UsageCount, which is a separate column.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("draraRiaModel", "Entry_Tags1", "Tags")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Tags> Tags
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Tags>("draraRiaModel.Entry_Tags1", "Tags");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Tags>("draraRiaModel.Entry_Tags1", "Tags", value);
                }
            }
        }
    }
}
