/*
 * Maps one stored attachment row to an Entity Framework entity: a Guid key, a name, a MIME type,
 * binary content with an optional text form, and an optional thumbnail with its own MIME type.
 * Each scalar setter wraps its assignment in ReportPropertyChanging and ReportPropertyChanged, so
 * the owning context's change tracker records the edit for draraRiaEntities.HasChanges to read.
 * Entries links attachments to entries through the Entry_Attachments1 association, whose other end
 * is Entries.Attachments. GetExtention derives a file extension from MimeType.
 */
namespace draraRia.DBLayer
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [EdmEntityTypeAttribute(NamespaceName="draraRiaModel", Name="Attachments")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Attachments : EntityObject
    {
        /// <summary>
        /// Builds a detached entity carrying only its key; every other property stays null until
        /// set, and the object is not tracked until it is added to a context, for example through
        /// draraRiaEntities.AddToAttachments.
        /// </summary>
        public static Attachments CreateAttachments(global::System.Guid uID)
        {
            Attachments attachments = new Attachments();
            attachments.UID = uID;
            return attachments;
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
                // Unlike the other setters, the key setter reports a change only when the value
                // differs, so assigning the same Guid again leaves the tracker untouched.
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
                // The true argument declares the column nullable, so null is accepted here; the
                // same holds for every other string and byte-array property in this class.
                this._Name = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Name");
            }
        }

        private global::System.String _MimeType;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String MimeType
        {
            get
            {
                return _MimeType;
            }
            set
            {
                this.ReportPropertyChanging("MimeType");
                this._MimeType = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MimeType");
            }
        }

        private global::System.Byte[] _Content;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Byte[] Content
        {
            get
            {
                return StructuralObject.GetValidValue(_Content);
            }
            set
            {
                this.ReportPropertyChanging("Content");
                this._Content = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Content");
            }
        }

        private global::System.String _ContentText;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ContentText
        {
            get
            {
                return _ContentText;
            }
            set
            {
                this.ReportPropertyChanging("ContentText");
                this._ContentText = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ContentText");
            }
        }

        private global::System.Byte[] _Thumb;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Byte[] Thumb
        {
            get
            {
                return StructuralObject.GetValidValue(_Thumb);
            }
            set
            {
                this.ReportPropertyChanging("Thumb");
                this._Thumb = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Thumb");
            }
        }

        private global::System.String _ThumbMimeType;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ThumbMimeType
        {
            get
            {
                return _ThumbMimeType;
            }
            set
            {
                this.ReportPropertyChanging("ThumbMimeType");
                this._ThumbMimeType = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ThumbMimeType");
            }
        }

        /// <summary>
        /// This collection and Entries.Attachments name the same association, so a link added from
        /// either side belongs to the same relationship. XmlIgnore and SoapIgnore keep it out of
        /// XML and SOAP output, while DataMember keeps it in data-contract output, where
        /// IsReference on the class lets the entry-attachment cycle be written as references.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("draraRiaModel", "Entry_Attachments1", "Entries")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Entries> Entries
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Entries>("draraRiaModel.Entry_Attachments1", "Entries");
            }
            set
            {
                // A null assignment is ignored, leaving the current collection in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Entries>("draraRiaModel.Entry_Attachments1", "Entries", value);
                }
            }
        }

        /// <summary>
        /// Returns the text after the slash when MimeType has exactly one slash: "image/png" gives
        /// "png", and "text/plain; charset=utf-8" gives "plain; charset=utf-8" because nothing is
        /// trimmed. A null, empty or whitespace type, a type with no slash such as "png", and a
        /// type with two or more slashes all give an empty string. "/" splits into two empty parts,
        /// so it yields an empty string too.
        /// </summary>
        public string GetExtention()
        {
            if (string.IsNullOrWhiteSpace(MimeType))
                return string.Empty;

            string[] parts = MimeType.Split('/');
            if (parts.Length != 2)
                return string.Empty;

            return parts[1];
        }
    }
}
