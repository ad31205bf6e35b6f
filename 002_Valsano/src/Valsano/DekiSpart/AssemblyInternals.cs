using System.Runtime.CompilerServices;

// x86 ヘルパー（KsDekiSpartx86Service.exe）が internal のサービスクラスと契約をホストする
[assembly: InternalsVisibleTo("KsDekiSpartx86Service")]
[assembly: InternalsVisibleTo("Valsano.Tests")]
[assembly: InternalsVisibleTo("Valsano.DekiSpart.Example")]
