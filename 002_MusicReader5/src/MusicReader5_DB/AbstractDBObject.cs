namespace MusicReader5_DB
{
    /// <summary>
    /// Base of every row class: writes itself through DatabaseAccess.database, keyed by its primary key.
    /// </summary>
    public abstract class AbstractDBObject
    {
        public virtual void update()
        {
            save();
        }

        /// <summary>
        /// A row with the same key is overwritten (AnnStroke inserts a stroke its constructor already stored).
        /// </summary>
        public void insert()
        {
            save();
        }

        public void delete()
        {
            DatabaseAccess.database.Delete(this);
        }

        private void save()
        {
            DatabaseActionScheduler.instance().performActionAndWait(() =>
            {
                if (DatabaseAccess.database.Update(this) == 0)
                {
                    DatabaseAccess.database.Insert(this);
                }
            });
        }
    }
}
