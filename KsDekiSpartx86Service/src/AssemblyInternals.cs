using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Valsano.Tests")]
