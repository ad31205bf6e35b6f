#!/usr/bin/env bash
# 見本パッケージを作る: スタンドインサーバーのデータフォルダー（設定・製品一覧・インストーラ本体の小さなスクリプト）と
# 無人インストール設定 AutoInstall.xml、オフラインインストールのパッケージフォルダー offline/。設定と製品一覧は製品のテキスト暗号
# （TextUtility.GetEncText）で置く。マニュアルの取得先はスタンドインサーバーのポート（既定 18766）の /blob/manual/。
# 使い方: AppAreaIns/sample/make-package.sh <パッケージフォルダー> [ポート]   （先に dotnet build AppAreaIns/AppAreaIns.csproj）
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
bin="$here/../bin/Debug"
pkg="$(mkdir -p "$1" && cd "$1" && pwd)"
port="${2:-18766}"
data="$pkg/server"
off="$pkg/offline"
mkdir -p "$data/blob/installer" "$data/blob/setting" "$data/blob/updinfo" "$data/blob/News/setting" "$data/blob/manual" "$data/blob/ksdatabank" "$pkg/install" "$pkg/work"
mkdir -p "$off/Installer" "$off/Setting/Info" "$off/Setting/update" "$off/Setting/License" "$off/Setting/Terms" "$off/Setting/Area/setting" "$off/マニュアル"

# インストーラ本体（小さな .NET の exe: ダウンロードしたファイルに実行属性は無く、Mono は .NET の exe を mono で起動する）:
# 自分の名前と引数を隣の install.log に書き、/D= のフォルダーに印を作る。製品ごとに同じ中身を別の名前で置く
cat > "$pkg/setup.cs" <<'CS'
public static class Setup
{
    public static int Main(string[] args)
    {
        var self = System.Reflection.Assembly.GetEntryAssembly().Location;
        System.IO.File.AppendAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(self), "install.log"), System.IO.Path.GetFileName(self) + " " + string.Join(" ", args) + "\n");
        foreach (var a in args)
        {
            if (!a.StartsWith("/D=")) continue;
            var dir = a.Substring(3).Replace('\\', '/');
            System.IO.Directory.CreateDirectory(dir);
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "installed.txt"), "installed: " + string.Join(" ", args) + "\n");
        }
        return 0;
    }
}
CS
mcs -nologo -out:"$data/blob/installer/setup.exe" "$pkg/setup.cs"
rm "$pkg/setup.cs"
for f in setupw.exe area1.exe area2.exe setupfree.exe; do cp "$data/blob/installer/setup.exe" "$data/blob/installer/$f"; done
cp "$data/blob/installer/setup.exe" "$data/blob/ksdatabank/ksdatabank.exe"
# 設定に載ったファイルとマニュアル（ハッシュとサイズは INSTALLER_CONFIG.xml に書いてある）
echo '<AreaSetting />' > "$data/blob/setting/AreaSetting.xml"
echo '%PDF-1.4 sample manual' > "$data/blob/manual/manual.pdf"
sed -e "s#MANUALPARENT#http://127.0.0.1:$port/blob/manual/#" "$here/INSTALLER_CONFIG.xml" > "$pkg/INSTALLER_CONFIG.plain.xml"

# ニュースの索引（KsNews.dll のスタンドインが取る）: 案内ファイル setting.dat は地域の一覧と既定の地域の圧縮ファイル
# （ExtractAreaInfo が News/Area/setting/ に展開し、地域選択がそこから読む）
printf 'Navigate=setting.dat\r\n' > "$data/blob/News/NewsIndex.txt"
echo "<Tree><orderer name='北海道' id='A01'/><orderer name='東北' id='A02'/></Tree>" > "$data/blob/News/setting/TreeIndex.xml"
echo "<ArrayOfString><string>東北</string></ArrayOfString>" > "$data/blob/News/setting/DefaultSetting.xml"
size=$(stat -c %s "$data/blob/installer/setup.exe")
hash=$(md5sum "$data/blob/installer/setup.exe" | cut -d' ' -f1)
sed -e "s/SIZE/$size/" -e "s/HASH/$hash/" "$here/UpdateInfo.xml" > "$pkg/UpdateInfo.plain.xml"

cat > "$data/files.json" <<'JSON'
[{"Kind":"Installer","FileName":"setup.exe","SoftCode":"0462","Version":"1.2.0","Release":2,"BlobContainsPath":"installer"},
 {"Kind":"Installer","FileName":"setupw.exe","SoftCode":"0463","Version":"1.2.0","Release":2,"BlobContainsPath":"installer"},
 {"Kind":"Installer","FileName":"area1.exe","SoftCode":"0601","Version":"1.0.0","Release":2,"BlobContainsPath":"installer"},
 {"Kind":"Installer","FileName":"area2.exe","SoftCode":"0602","Version":"1.0.0","Release":2,"BlobContainsPath":"installer"},
 {"Kind":"Installer","FileName":"setupfree.exe","SoftCode":"0801","Version":"1.0.0","Release":2,"BlobContainsPath":"installer"},
 {"Kind":"KsDataBank","FileName":"ksdatabank.exe","SoftCode":"0700","Version":"1.0.0","Release":2,"BlobContainsPath":"ksdatabank"},
 {"Kind":"Installer","FileName":"UpdateInfo.XML","SoftCode":"0000","Version":"1.0.0","Release":2,"BlobContainsPath":"updinfo"},
 {"Kind":"Setting","FileName":"INSTALLER_CONFIG.XML","SoftCode":"0000","Version":"1.0.0","Release":2,"BlobContainsPath":"setting"},
 {"Kind":"Setting","FileName":"AreaSetting.xml","SoftCode":"0000","Version":"1.0.0","Release":2,"BlobContainsPath":"setting"}]
JSON

cat > "$pkg/AutoInstall.xml" <<XML
<InstallInfo><InstallPath>$pkg/install</InstallPath><SoftCodes>0462,0801,0850,0700</SoftCodes><EnvSoftCodes></EnvSoftCodes><ReboootCommand></ReboootCommand><InstallerPath>$pkg/work</InstallerPath><PackagePath></PackagePath><MenuApplication></MenuApplication><SharedDekispartFolder>false</SharedDekispartFolder></InstallInfo>
XML

# 会員: 期限切れの会員だけ（保守契約の有効な会員はテストが自分の一時データフォルダーにだけ登録する）
echo '[{"UserId":"87654321","SupportId":"11111","ExpirationDate":"2020-03-31T00:00:00","ProductCodes":""}]' > "$data/users.json"

# 暗号化テキスト
cat > "$pkg/encode.cs" <<CS
using Valsano.Install.Common.Utils;
System.IO.File.WriteAllText("$data/blob/setting/INSTALLER_CONFIG.XML", TextUtility.GetEncText(System.IO.File.ReadAllText("$pkg/INSTALLER_CONFIG.plain.xml")));
System.IO.File.WriteAllText("$data/blob/updinfo/UpdateInfo.XML", TextUtility.GetEncText(System.IO.File.ReadAllText("$pkg/UpdateInfo.plain.xml")));
System.IO.Compression.ZipFile.CreateFromDirectory("$data/blob/News/setting", "$data/blob/News/setting.dat");
CS
(cd "$bin" && csharp -r:Valsano.Install.Common.dll -r:System.IO.Compression -r:System.IO.Compression.FileSystem "$pkg/encode.cs")

# オフラインインストールのパッケージ: AppAreaIns.exe・設定・製品一覧・規約・地域・インストーラ・マニュアル（カテゴリのフォルダー）・設定に載ったファイル（Installer/）と、その無人インストール設定
cp "$bin/AppAreaIns.exe" "$off/"
cp "$data/blob/setting/INSTALLER_CONFIG.XML" "$off/Setting/Info/install_info.dat"
cp "$data/blob/updinfo/UpdateInfo.XML" "$off/Setting/update/UpdateInfo.XML"
echo '<html><body>見本の使用許諾契約書</body></html>' > "$off/Setting/License/license.html"
echo '見本の利用規約' > "$off/Setting/Terms/InstallTerms.dll"
echo '<InstallTerms />' > "$off/Setting/Terms/InstallTerms.xml"
cp "$data/blob/News/setting/TreeIndex.xml" "$off/Setting/Area/AreaInfo_ins.xml"
cp "$data/blob/News/setting/TreeIndex.xml" "$data/blob/News/setting/DefaultSetting.xml" "$off/Setting/Area/setting/"
cp "$data/blob/installer/"*.exe "$off/"
cp "$data/blob/manual/manual.pdf" "$off/マニュアル/"
cp "$data/blob/setting/AreaSetting.xml" "$off/Installer/"
cat > "$off/AutoInstall.xml" <<XML
<InstallInfo><InstallPath>$pkg/install-offline</InstallPath><SoftCodes>0462,0801,0850</SoftCodes><EnvSoftCodes></EnvSoftCodes><ReboootCommand></ReboootCommand><InstallerPath></InstallerPath><PackagePath>$off</PackagePath><MenuApplication></MenuApplication><SharedDekispartFolder>false</SharedDekispartFolder></InstallInfo>
XML
rm -r "$pkg/encode.cs" "$pkg/UpdateInfo.plain.xml" "$pkg/INSTALLER_CONFIG.plain.xml" "$data/blob/News/setting"
echo "package: $pkg (server data: $data, unattended file: $pkg/AutoInstall.xml, offline package: $off)"
