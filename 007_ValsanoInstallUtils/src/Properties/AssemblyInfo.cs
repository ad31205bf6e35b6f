using System.Runtime.CompilerServices;

// InstallProcess（Valsano.Install）が本プロジェクトの Resources を使う
[assembly: InternalsVisibleTo("Valsano.Install")]
