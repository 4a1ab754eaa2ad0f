/*
 * Clear marks every entity of a DbSet for deletion; SaveChanges performs the removal.
 */
using System.Data.Entity;

namespace GalmeRen.Core.Extensions
{
    public static class EntityExtension
    {
        public static void Clear<T>(this DbSet<T> dbSet) where T : class
        {
            dbSet.RemoveRange(dbSet);
        }
    }
}
