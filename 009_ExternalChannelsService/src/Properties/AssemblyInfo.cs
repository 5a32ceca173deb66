using System.Reflection;

// The file's Comments carry the database version this build expects, after the last ':'
// (ECHNService.AreDatabaseVersionsCompatible); database/schema.sql holds the same version.
[assembly: AssemblyDescription("Database:1.0")]
