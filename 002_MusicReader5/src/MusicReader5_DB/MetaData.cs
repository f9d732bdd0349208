/*
 * Stores a piece's metadata across three tables. metadata rows link a piece to a field and a value
 * by id, metadata_field holds field definitions, and metadata_value holds text values. getMetaData
 * returns a piece's links ordered by field_id, and getValue and getField resolve each link. Both
 * return null when the referenced row is absent.
 */
using System;
using System.Linq;
using SQLite;

namespace MusicReader5_DB
{
    [Table("metadata")]
    public class Metadata : AbstractDBObject
    {
        [PrimaryKey, Column("id")]
        public long id { get; set; }

        public long piece_id { get; set; }
        public long field_id { get; set; }
        /// <summary>
        /// Id of a metadata_value row, resolved by getValue. field_id is resolved the same way by
        /// getField.
        /// </summary>
        public long value_id { get; set; }


        public Metadata()
        {
            //this empty constructor is called by sqlite-net library to enumerate objects from database
            this.id = MusicReader5_DB.DatabaseAccess.generateUniqueID();
        }

        public static Metadata[] getMetaData(long piece_id)
        {
            // Ordering by field_id keeps a piece's entries grouped by field.
            string selection = @"SELECT * FROM metadata WHERE piece_id='" + piece_id.ToString() + @"' ORDER BY field_id ASC";
            return DatabaseAccess.database.Query<Metadata>(selection).ToArray();
        }

        public Metadata_Value getValue()
        {
            string selection = @"SELECT * FROM metadata_value WHERE id='" + this.value_id.ToString() + "'";
            Metadata_Value[] values = DatabaseAccess.database.Query<Metadata_Value>(selection).ToArray();
            if (0 == values.Length)
                return null;
            return values[0];
        }

        public Metadata_Field getField()
        {
            string selection = @"SELECT * FROM metadata_field WHERE id='" + this.field_id.ToString() + "'";
            Metadata_Field[] files = DatabaseAccess.database.Query<Metadata_Field>(selection).ToArray();
            if (0 == files.Length)
                return null;
            return files[0];
        }
    }



    [Table("metadata_value")]
    public class Metadata_Value : AbstractDBObject
    {
        [PrimaryKey, Column("id")]
        public long id { get; set; }

        public String value { get; set; }

        /// <summary>
        /// Unlike Metadata, no id is generated here, so a new instance keeps id 0 until one is set.
        /// </summary>
        public Metadata_Value()
        {

        }
    }



    [Table("metadata_field")]
    public class Metadata_Field : AbstractDBObject
    {
        [PrimaryKey, Column("id")]
        public long id { get; set; }

        public String name { get; set; }
        public int location { get; set; }
        public int visible { get; set; }


        /// <summary>
        /// No id is generated here either. Rows read by sqlite-net take their stored id.
        /// </summary>
        public Metadata_Field()
        {
        }
    }


}
