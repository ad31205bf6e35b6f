/*
 * Holds a fixed Japanese message telling the user that a special folder cannot be chosen.
 */
namespace Valsano.Utils
{
    public static class KsMessages
    {
        public static readonly string 特殊フォルダー選択 = "現在選択しているフォルダーは特殊フォルダーのため選択できません。\r\n\r\n別のフォルダーを選択してください。";
    }
}
