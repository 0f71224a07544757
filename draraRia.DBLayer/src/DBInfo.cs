/*
 * Maps a database-information row to an Entity Framework entity holding a Guid key and free-text
 * fields for the database name, a note, the author, the author's e-mail and a version string. It
 * has no relationships to the other entities and no logic beyond change reporting: each setter
 * wraps its assignment in ReportPropertyChanging and ReportPropertyChanged, so the context's
 * tracker marks the entity as modified.
 */
namespace draraRia.DBLayer
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    
    [EdmEntityTypeAttribute(NamespaceName="draraRiaModel", Name="DBInfo")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class DBInfo : EntityObject
    {
        /// <summary>
        /// Creates a detached instance with only the key set; adding it to a context through
        /// draraRiaEntities.AddToDBInfo makes it an insert on the next SaveChanges.
        /// </summary>
        public static DBInfo CreateDBInfo(global::System.Guid uID)
        {
            DBInfo dBInfo = new DBInfo();
            dBInfo.UID = uID;
            return dBInfo;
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
                // Skips change reporting when the same key is assigned again.
                if ((_UID != value))
                {
                    this.ReportPropertyChanging("UID");
                    this._UID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("UID");
                }
            }
        }

        private global::System.String _DBName;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String DBName
        {
            get
            {
                return _DBName;
            }
            set
            {
                // The true argument declares the column nullable, so null is accepted; the same
                // holds for every string property in this class.
                this.ReportPropertyChanging("DBName");
                this._DBName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("DBName");
            }
        }

        private global::System.String _DBNote;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String DBNote
        {
            get
            {
                return _DBNote;
            }
            set
            {
                this.ReportPropertyChanging("DBNote");
                this._DBNote = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("DBNote");
            }
        }

        private global::System.String _Author;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Author
        {
            get
            {
                return _Author;
            }
            set
            {
                this.ReportPropertyChanging("Author");
                this._Author = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Author");
            }
        }

        /// <summary>
        /// Stored as plain text; nothing here checks the address format.
        /// </summary>
        private global::System.String _AuthorEMail;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String AuthorEMail
        {
            get
            {
                return _AuthorEMail;
            }
            set
            {
                this.ReportPropertyChanging("AuthorEMail");
                this._AuthorEMail = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("AuthorEMail");
            }
        }

        /// <summary>
        /// Version is kept as free text and is never parsed or compared here, so any format is
        /// accepted, including null.
        /// </summary>
        private global::System.String _Version;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Version
        {
            get
            {
                return _Version;
            }
            set
            {
                this.ReportPropertyChanging("Version");
                this._Version = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Version");
            }
        }
    }
}
