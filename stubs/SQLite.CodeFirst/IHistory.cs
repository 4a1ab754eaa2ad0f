// Stand-in for SQLite.CodeFirst's IHistory (the package is not served): the row that records
// which model hash the database was created from.
namespace SQLite.CodeFirst;

public interface IHistory
{
    int Id { get; set; }
    string Hash { get; set; }
    string Context { get; set; }
    DateTime CreateDate { get; set; }
}
