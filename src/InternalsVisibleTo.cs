// The tests reach the internal logging wrapper (RemoteDataAccessSQLLogging).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ParadigmPlus.Tests")]
