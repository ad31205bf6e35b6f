#!/usr/bin/env bash
# 見本パッケージを作る: スタンドインサーバーのデータフォルダー（設定・製品一覧・インストーラ本体の小さなスクリプト）と
# 無人インストール設定 AutoInstall.xml。設定と製品一覧は製品のテキスト暗号（TextUtility.GetEncText）で置く。
# 使い方: AppAreaIns/sample/make-package.sh <パッケージフォルダー>   （先に dotnet build AppAreaIns/AppAreaIns.csproj）
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
bin="$here/../bin/Debug"
pkg="$(mkdir -p "$1" && cd "$1" && pwd)"
data="$pkg/server"
mkdir -p "$data/blob/installer" "$data/blob/setting" "$data/blob/updinfo" "$pkg/install" "$pkg/work"

# インストーラ本体: 引数を記録し、/D= のフォルダーに印を作る
cat > "$data/blob/installer/setup.exe" <<'SH'
#!/bin/sh
for a in "$@"; do case "$a" in /D=*) d="${a#/D=}"; mkdir -p "$d"; echo "installed: $*" > "$d/installed.txt";; esac; done
exit 0
SH
chmod +x "$data/blob/installer/setup.exe"
echo '<AreaSetting />' > "$data/blob/setting/AreaSetting.xml"
size=$(stat -c %s "$data/blob/installer/setup.exe")
hash=$(md5sum "$data/blob/installer/setup.exe" | cut -d' ' -f1)
sed -e "s/SIZE/$size/" -e "s/HASH/$hash/" "$here/UpdateInfo.xml" > "$pkg/UpdateInfo.plain.xml"

cat > "$data/files.json" <<'JSON'
[{"Kind":"Installer","FileName":"setup.exe","SoftCode":"0462","Version":"1.2.0","Release":2,"BlobContainsPath":"installer"},
 {"Kind":"Installer","FileName":"UpdateInfo.XML","SoftCode":"0000","Version":"1.0.0","Release":2,"BlobContainsPath":"updinfo"},
 {"Kind":"Setting","FileName":"INSTALLER_CONFIG.XML","SoftCode":"0000","Version":"1.0.0","Release":2,"BlobContainsPath":"setting"},
 {"Kind":"Setting","FileName":"AreaSetting.xml","SoftCode":"0000","Version":"1.0.0","Release":2,"BlobContainsPath":"setting"}]
JSON

cat > "$pkg/AutoInstall.xml" <<XML
<InstallInfo><InstallPath>$pkg/install</InstallPath><SoftCodes>0462</SoftCodes><EnvSoftCodes></EnvSoftCodes><ReboootCommand></ReboootCommand><InstallerPath>$pkg/work</InstallerPath><PackagePath></PackagePath><MenuApplication></MenuApplication><SharedDekispartFolder>false</SharedDekispartFolder></InstallInfo>
XML

# 暗号化テキストと利用者（汎用IDはインストーラのコードから実行時に取り、このデータフォルダーにだけ置く）
cat > "$pkg/encode.cs" <<CS
using Valsano.Install.Common.Utils;
string gu, gs;
Valsano.Install.Utils.DssUtils.AuthAndGetBuyApps.GetGENE(out gu, out gs);
System.IO.File.WriteAllText("$data/blob/setting/INSTALLER_CONFIG.XML", TextUtility.GetEncText(System.IO.File.ReadAllText("$here/INSTALLER_CONFIG.xml")));
System.IO.File.WriteAllText("$data/blob/updinfo/UpdateInfo.XML", TextUtility.GetEncText(System.IO.File.ReadAllText("$pkg/UpdateInfo.plain.xml")));
System.IO.File.WriteAllText("$data/users.json", "[{\"UserId\":\"" + gu + "\",\"SupportId\":\"" + gs + "\",\"ExpirationDate\":\"2099-12-31T00:00:00\",\"ProductCodes\":\"0462\"},"
  + "{\"UserId\":\"12345678\",\"SupportId\":\"54321\",\"ExpirationDate\":\"2099-12-31T00:00:00\",\"ProductCodes\":\"0462\"}]");
CS
(cd "$bin" && csharp -r:Valsano.Install.Common.dll -r:Valsano.Install.Utils.dll "$pkg/encode.cs")
rm "$pkg/encode.cs" "$pkg/UpdateInfo.plain.xml"
echo "package: $pkg (server data: $data, unattended file: $pkg/AutoInstall.xml)"
