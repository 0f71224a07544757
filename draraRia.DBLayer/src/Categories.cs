/*
 * Maps a category row to an Entity Framework entity with a Guid key, a name and a stored entry
 * count, and arranges categories into a tree through the self-referencing Category_Categories1
 * association. SubCategories is the child end of that association, and ParentCategory and
 * ParentCategoryReference are two views of the parent end, so setting a parent also lists the
 * category in that parent's SubCategories. Entries links categories to entries through
 * Entry_Categories1. PathName walks up the parent chain to build a display path.
 */
namespace draraRia.DBLayer
{
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [EdmEntityTypeAttribute(NamespaceName="draraRiaModel", Name="Categories")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Categories : EntityObject
    {
        /// <summary>
        /// Sets only the key; Name, EntryCount and all relationships start empty, and the object
        /// stays detached until it is added to a context.
        /// </summary>
        public static Categories CreateCategories(global::System.Guid uID)
        {
            Categories categories = new Categories();
            categories.UID = uID;
            return categories;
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
        /// Stored as its own nullable column; this class does not derive it from Entries, and a new
        /// category starts with null rather than zero.
        /// </summary>
        private Nullable<global::System.Int32> _EntryCount;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> EntryCount
        {
            get
            {
                return _EntryCount;
            }
            set
            {
                this.ReportPropertyChanging("EntryCount");
                this._EntryCount = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EntryCount");
            }
        }

        [EdmRelationshipNavigationPropertyAttribute("draraRiaModel", "Entry_Categories1", "Entries")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Entries> Entries
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Entries>("draraRiaModel.Entry_Categories1", "Entries");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Entries>("draraRiaModel.Entry_Categories1", "Entries", value);
                }
            }
        }

        /// <summary>
        /// Child end of the self association. The role name Categories1 stands for the children
        /// here and must match the string passed in both the getter and the setter.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("draraRiaModel", "Category_Categories1", "Categories1")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Categories> SubCategories
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Categories>("draraRiaModel.Category_Categories1", "Categories1");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Categories>("draraRiaModel.Category_Categories1", "Categories1", value);
                }
            }
        }

        /// <summary>
        /// Reads and writes Value on the same reference that ParentCategoryReference exposes;
        /// assigning null removes the link to the parent, which makes the category a root.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("draraRiaModel", "Category_Categories1", "Categories")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public Categories ParentCategory
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Categories>("draraRiaModel.Category_Categories1", "Categories").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Categories>("draraRiaModel.Category_Categories1", "Categories").Value = value;
            }
        }

        /// <summary>
        /// Browsable(false) hides the raw reference from property grids; the reference gives access
        /// to Load and IsLoaded when the parent has to be fetched explicitly.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Categories> ParentCategoryReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Categories>("draraRiaModel.Category_Categories1", "Categories");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Categories>("draraRiaModel.Category_Categories1", "Categories", value);
                }
            }
        }

        /// <summary>
        /// Recurses up through the parents and joins the names with " - ". A root "Work" yields
        /// "Work", and its child "Projects" yields "Work - Projects". A null Name formats as empty
        /// text, so an unnamed child of "Work" yields "Work - ", while an unnamed root returns
        /// null.
        /// </summary>
        public string PathName
        {
            get
            {
                if (ParentCategory == null)
                    return Name;
                else
                    return string.Format("{0} - {1}", ParentCategory.PathName, Name);
            }
        }
    }
}
