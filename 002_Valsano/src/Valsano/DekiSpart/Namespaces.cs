// using だけで名前が出る名前空間（中に型はない）。using 行を残すためにここで宣言する
namespace Valsano.DekiSpart.Collections { }
namespace Lormedor { }
namespace Valsano.Utils.Text { }
namespace Valsano.Utils.Enumerable.Extentions { }
namespace Valsano.Data.Utils { }
