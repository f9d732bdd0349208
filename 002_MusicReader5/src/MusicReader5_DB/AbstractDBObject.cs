// Base of every row class (writes itself through DatabaseAccess.database): issue 5 fills it.
using System;

namespace MusicReader5_DB
{
    public abstract class AbstractDBObject
    {
        public virtual void update()
        {
            throw new NotImplementedException("issue 5: AbstractDBObject.update");
        }

        public void insert()
        {
            throw new NotImplementedException("issue 5: AbstractDBObject.insert");
        }

        public void delete()
        {
            throw new NotImplementedException("issue 5: AbstractDBObject.delete");
        }
    }
}
