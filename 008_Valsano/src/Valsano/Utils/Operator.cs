namespace Valsano.Utils
{
    /// <summary>
    /// オペレーター列挙型
    /// Noneは計算の初期値を表す、他の値は演算子列
    /// </summary>
    public enum Operator
    {
        /// <summary>
        /// None marks the start of a calculation; the other values are the operators.
        /// </summary>
        None, Plus, Minus, Multiplication, Devide
    }
}
