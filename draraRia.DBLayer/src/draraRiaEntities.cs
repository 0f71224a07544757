/*
 * Acts as the Entity Framework object context for the model. It opens the connection, exposes one
 * ObjectSet per entity type for queries, adds new entities to those sets, and tracks every loaded
 * or added entity so that SaveChanges can write them. The entity classes report their edits to
 * this context, and HasChanges inspects its ObjectStateManager to tell whether anything is
 * pending.
 */
namespace draraRia.DBLayer
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Data.Objects;
    using System.Data.EntityClient;
    
    public partial class draraRiaEntities : ObjectContext
    {
        /// <summary>
        /// Looks up a connection string named draraRiaEntities in the application configuration;
        /// every constructor uses draraRiaEntities as the default container name.
        /// </summary>
        public draraRiaEntities()
            : base("name=draraRiaEntities", "draraRiaEntities")
        {
        }
    
        public draraRiaEntities(string connectionString)
            : base(connectionString, "draraRiaEntities")
        {
        }
    
        public draraRiaEntities(EntityConnection connection)
            : base(connection, "draraRiaEntities")
        {
        }

        private ObjectSet<Attachments> _Attachments;

        public ObjectSet<Attachments> Attachments
        {
            get
            {
                // Each set is created on first access and cached in its field, so later reads
                // return the same ObjectSet instance.
                if ((_Attachments == null))
                {
                    _Attachments = base.CreateObjectSet<Attachments>("Attachments");
                }
                return _Attachments;
            }
        }

        private ObjectSet<Categories> _Categories;

        public ObjectSet<Categories> Categories
        {
            get
            {
                if ((_Categories == null))
                {
                    _Categories = base.CreateObjectSet<Categories>("Categories");
                }
                return _Categories;
            }
        }

        private ObjectSet<Entries> _Entries;

        public ObjectSet<Entries> Entries
        {
            get
            {
                if ((_Entries == null))
                {
                    _Entries = base.CreateObjectSet<Entries>("Entries");
                }
                return _Entries;
            }
        }

        private ObjectSet<Tags> _Tags;

        public ObjectSet<Tags> Tags
        {
            get
            {
                if ((_Tags == null))
                {
                    _Tags = base.CreateObjectSet<Tags>("Tags");
                }
                return _Tags;
            }
        }

        private ObjectSet<DBInfo> _DBInfo;

        public ObjectSet<DBInfo> DBInfo
        {
            get
            {
                if ((_DBInfo == null))
                {
                    _DBInfo = base.CreateObjectSet<DBInfo>("DBInfo");
                }
                return _DBInfo;
            }
        }
    
        /// <summary>
        /// The set name string must match the container's entity set. The entity enters the Added
        /// state and is inserted on the next SaveChanges.
        /// </summary>
        public void AddToAttachments(Attachments attachments)
        {
            base.AddObject("Attachments", attachments);
        }
    
        public void AddToCategories(Categories categories)
        {
            base.AddObject("Categories", categories);
        }
    
        public void AddToEntries(Entries entries)
        {
            base.AddObject("Entries", entries);
        }
    
        public void AddToTags(Tags tags)
        {
            base.AddObject("Tags", tags);
        }
    
        public void AddToDBInfo(DBInfo dBInfo)
        {
            base.AddObject("DBInfo", dBInfo);
        }

        /// <summary>
        /// Returns true as soon as any entry is Modified, Added or Deleted, checked in that order;
        /// Unchanged entries do not count. Relationship entries count as well, so linking a tag to
        /// an entry without touching any scalar value still reports a change.
        /// </summary>
        public bool HasChanges()
        {
            if (this.ObjectStateManager.GetObjectStateEntries(EntityState.Modified).Count() > 0)
                return true;

            if (this.ObjectStateManager.GetObjectStateEntries(EntityState.Added).Count() > 0)
                return true;

            if (this.ObjectStateManager.GetObjectStateEntries(EntityState.Deleted).Count() > 0)
                return true;

            return false;
        }
    }
}
