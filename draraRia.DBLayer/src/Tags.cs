/*
 * Maps a tag row to an Entity Framework entity with a Guid key, a name and a stored usage count.
 * Tags link to entries through the many-to-many Entry_Tags1 association, whose other end is
 * Entries.Tags, and each setter reports its change to the context's tracker.
 */
namespace draraRia.DBLayer
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [EdmEntityTypeAttribute(NamespaceName="draraRiaModel", Name="Tags")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Tags : EntityObject
    {
        /// <summary>
        /// Returns a detached tag with only its key set; draraRiaEntities.AddToTags puts it under
        /// tracking.
        /// </summary>
        public static Tags CreateTags(global::System.Guid uID)
        {
            Tags tags = new Tags();
            tags.UID = uID;
            return tags;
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
                // Reports a change only when the key actually differs.
                if ((_UID != value))
                {
                    this.ReportPropertyChanging("UID");
                    this._UID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("UID");
                }
            }
        }

        /// <summary>
        /// Nothing in this class makes names unique, so two tags may share a name and differ only
        /// by UID.
        /// </summary>
        private global::System.String _Name;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                this._Name = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Kept as its own nullable column and not computed from Entries; a new tag starts with
        /// null, not zero.
        /// </summary>
        private Nullable<global::System.Int32> _UsageCount;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> UsageCount
        {
            get
            {
                return _UsageCount;
            }
            set
            {
                this.ReportPropertyChanging("UsageCount");
                this._UsageCount = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("UsageCount");
            }
        }

        /// <summary>
        /// The same association as Entries.Tags, seen from the tag side; the setter ignores a null
        /// assignment.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("draraRiaModel", "Entry_Tags1", "Entries")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Entries> Entries
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Entries>("draraRiaModel.Entry_Tags1", "Entries");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Entries>("draraRiaModel.Entry_Tags1", "Entries", value);
                }
            }
        }
    }
}
