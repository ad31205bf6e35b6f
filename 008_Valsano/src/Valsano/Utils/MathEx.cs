/*
 * Gathers numeric helpers: tolerance comparisons built on the shared ErrDist threshold, small 2D
 * and 3D vector types, degree-based trigonometry, a family of spreadsheet-style rounding and
 * truncation functions, degree-minute-second decomposition, GCD/LCM, 16-bit word extraction and a
 * point-versus-line side test. The rounding functions pass their intermediate values through
 * RoundToSignificantDigits, which snaps binary floating-point noise before Math.Truncate, Ceiling
 * or Floor sees it. ErrDist is a public mutable static, so changing it shifts every IsZero-style
 * test, the two-argument CompareDbl, the vector zero checks, the DMS carry and GetSide together.
 */
using System;
using System.Linq;

namespace Valsano.Utils
{
    /// <summary>
    /// 拡張メソッド
    /// </summary>
    public static class MathEx
    {
        #region ● 変数
        //誤差距離(単位:座標値)
        public static float ErrDist = 0.000001F;
        #endregion

        #region ● 構造定義        
        /// <summary>
        /// 2次元ベクトル
        /// </summary>
        public class Vector2D
        {
            #region ● 変数
            private double m_dX = 0F,
                            m_dY = 0F;
            #endregion

            #region ● 外部プロパティ
            //X変数
            public double X { get { return m_dX; } set { m_dX = value; } }
            //Y変数
            public double Y { get { return m_dY; } set { m_dY = value; } }
            //単位ベクトルを求める
            public Vector2D UnitVector { get { return getGetUnitVector(this); } }
            //ベクトルの長さ
            public double Length { get { return Hypot(m_dX, m_dY); } }
            //0ベクトル判定
            public bool IsZeroVector { get { return IsZero(this.Length); } }
            #endregion

            #region ● コンストラクタ
            /// <summary>
            /// コンストラクタ1
            /// </summary>
            public Vector2D(double x, double y)
            {
                X = x;
                Y = y;
            }
            #endregion

            #region ● メソッド
            /// <summary>
            /// 内積
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public static double 内積(Vector2D v1, Vector2D v2)
            {
                return v1.X * v2.X + v1.Y * v2.Y;
            }
            /// <summary>
            /// 外積
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public static double 外積(Vector2D v1, Vector2D v2)
            {
                // Returns the z component of the 3D cross product. It is positive when v2 turns
                // counterclockwise from v1: for example, (1,0) and (0,1) give 1, and swapping the
                // arguments gives -1.
                return v1.X * v2.Y - v1.Y * v2.X;
            }
            /// <summary>
            /// 単位ベクトル取得
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public static Vector2D GetUnitVector(double x, double y)
            {
                double len = Hypot(x, y);
                // A zero-length input gives a vector of +Infinity components rather than null,
                // unlike Vector3D.UnitVector. Callers have to test for this themselves, for
                // example through IsZeroVector on the original vector.
                if (IsZero(len))
                {
                    return new Vector2D(Double.PositiveInfinity, Double.PositiveInfinity);
                }
                else
                {
                    return new Vector2D(x / len, y / len);
                }
            }
            //単位ベクトルの取得
            private static Vector2D getGetUnitVector(Vector2D v)
            {
                return GetUnitVector(v.X, v.Y);
            }
            #endregion
        }
        /// <summary>
        /// 3次元ベクトル
        /// </summary>
        public class Vector3D
        {
            #region ●変数
            double m_x = 0.0;    //x
            double m_y = 0.0;    //y
            double m_z = 0.0;    //z
            #endregion

            #region ● コンストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="z"></param>
            public Vector3D(double x, double y, double z)
            {
                m_x = x;
                m_y = y;
                m_z = z;
            }
            #endregion

            #region ●プロパティ
            /// <summary>
            /// X
            /// </summary>
            public double X
            {
                get { return m_x; }
                set { m_x = value; }
            }
            /// <summary>
            /// Y
            /// </summary>
            public double Y
            {
                get { return m_y; }
                set { m_y = value; }
            }
            /// <summary>
            /// Z
            /// </summary>
            public double Z
            {
                get { return m_z; }
                set { m_z = value; }
            }
            /// <summary>
            /// 単位ベクトルを返す
            /// </summary>
            public Vector3D UnitVector
            {
                get
                {
                    // A vector whose length is below ErrDist yields null, so callers must check
                    // before using the result.
                    if (IsZeroVector)
                    {
                        //0ベクトル
                        return null;
                    }
                    else
                    {
                        //長さを求める
                        double dLen = this.Length;
                        //標準化した Vector3D を返す
                        return new Vector3D(m_x / dLen, m_y / dLen, m_z / dLen);
                    }
                }
            }
            /// <summary>
            /// ベクトルの長さを返す
            /// </summary>
            public double Length
            {
                // Length is computed as nested 2D hypotenuses, sqrt(sqrt(x²+y²)² + z²); for
                // (1,2,2) this gives sqrt(5+4) = 3.
                get { return MathEx.Hypot(MathEx.Hypot(m_x, m_y), m_z); }
            }
            /// <summary>
            /// 0ベクトル
            /// </summary>
            public bool IsZeroVector
            {
                get { return IsZero(this.Length); }
            }
            #endregion

            #region ●静的メソッド
            /// <summary>
            /// 内積
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public static double 内積(Vector3D v1, Vector3D v2)
            {
                return (v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z);
            }
            /// <summary>
            /// 外積
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public static Vector3D 外積(Vector3D v1, Vector3D v2)
            {
                // Standard right-handed cross product: (1,0,0) × (0,1,0) = (0,0,1).
                return new Vector3D(v1.Y * v2.Z - v1.Z * v2.Y, v1.Z * v2.X - v1.X * v2.Z, v1.X * v2.Y - v1.Y * v2.X);
            }
            #endregion
        }
        /// <summary>
        /// 左右判定列挙
        /// </summary>
        public enum ePointSide
        {
            Left = 0,     //左
            Right,        //右
            Online,       //線上
        };
        #endregion

        #region ● メソッド

        /// <summary>
        /// ２重精度浮動小数点型の比較
        /// </summary>
        /// <param name="d1">対象値１</param>
        /// <param name="d2">対象値２</param>
        /// <returns>
        /// -1:対象値1＜対象値2　0:対象値1＝対象値2　1:対象値1＞対象値2
        /// </returns>
        /// <remarks>
        /// ErrDist未満の差は0と見なす。
        /// </remarks>
        public static int CompareDbl(double d1, double d2)
        {
            // Differences within ErrDist count as equal. For example, 1.0000005 against 1.0 gives
            // c = 5e-7, which returns 0, while 1.00001 gives 1.
            double c = d1 - d2;
            if (IsZero(c)) return 0;
            else if (IsZeroGR(c)) return 1;
            else return -1;
        }

        /// <summary>
        /// ２重精度浮動小数点型の比較
        /// </summary>
        /// <param name="d1">対象値１</param>
        /// <param name="d2">対象値２</param>
        /// <param name="decimals">小数点以下の有効桁数</param>
        /// <returns>
        /// -1:対象値1＜対象値2　0:対象値1＝対象値2　1:対象値1＞対象値2
        /// </returns>
        public static int CompareDbl(double d1, double d2, int decimals)
        {
            int digits;
            // Negative decimals are clamped to 0, so the tolerance is never wider than 0.1.
            if (decimals < 0)
            {
                digits = 0;
            }
            else
            {
                digits = decimals;
            }
            // The tolerance is one digit finer than the requested decimals. With decimals = 2, err
            // = 0.001, so 1.2345 and 1.2340 (difference 0.0005) compare equal, while 1.234 and
            // 1.236 do not.
            double err = Math.Pow(10, -(digits + 1));
            if (Math.Abs(d1 - d2) < err) return 0;
            else if (d1 > d2) return 1;
            else return -1;
        }

        /// <summary>
        /// 同じ値か判定
        /// </summary>
        /// <param name="value">0と比較したい値</param>
        /// <returns></returns>
        public static bool IsZero(double value)
        {
            // Strict comparison: a value of exactly ErrDist is not zero.
            return Math.Abs(value) < ErrDist;
        }
        /// <summary>
        /// True for anything that is not clearly negative, meaning zero within tolerance or
        /// positive.
        /// </summary>
        public static bool IsZeroOver(double value)
        {
            return -ErrDist < value;
        }
        /// <summary>
        /// True for anything that is not clearly positive.
        /// </summary>
        public static bool IsZeroUnder(double value)
        {
            return value < ErrDist;
        }
        /// <summary>
        /// True only when the value exceeds +ErrDist, which means clearly positive.
        /// </summary>
        public static bool IsZeroGR(double value)
        {
            return ErrDist < value;
        }
        /// <summary>
        /// True only when the value is below -ErrDist, which means clearly negative.
        /// </summary>
        public static bool IsZeroSM(double value)
        {
            return value < -ErrDist;
        }
        /// <summary>
        /// 斜辺の長さを求める
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static double Hypot(double x, double y)
        {
            return (Math.Sqrt(x * x + y * y));
        }
        public static float Hypot(float x, float y)
        {
            // x*x + y*y is computed in float and only widened for the square root, then narrowed
            // back.
            return Convert.ToSingle(Math.Sqrt(x * x + y * y));
        }
        /// <summary>
        /// 度からラジアンへの変換
        /// </summary>
        /// <param name="deg"></param>
        /// <returns></returns>
        public static double DegToRad(double deg)
        {
            return deg * Math.PI / 180.0;
        }
        public static float DegToRad(float deg)
        {
            // Uses Math.PI narrowed to float, so results carry float precision throughout.
            return deg * Convert.ToSingle(Math.PI) / 180F;
        }
        /// <summary>
        /// ラジアンから度への変換
        /// </summary>
        /// <param name="rad"></param>
        /// <returns></returns>
        public static double RadToDeg(double rad)
        {
            return rad * 180.0 / Math.PI;
        }
        public static float RadToDeg(float rad)
        {
            return rad * 180.0F / Convert.ToSingle(Math.PI);
        }
        /// <summary>
        /// 水平右回り360度法に換算する。
        /// </summary>
        /// <param name="d">角度[degree]</param>
        /// <returns>換算結果の角度[degree]（0≦換算値＜360）</returns> 
        public static double Angle360(double d)
        {
            // Subtracts whole turns so that non-negative angles keep their remainder and negative
            // angles gain one more turn. For example, 370 → 370 − 360 = 10, 720 → 0, and −30 →
            // (int)(−30/360) = 0, then −1 turn, so −30 + 360 = 330.
            return d - (d < 0 ? 360 * ((int)(d / 360) - 1) : 360 * (int)(d / 360));
        }
        /// <summary>
        /// 正弦を求める
        /// </summary>
        /// <param name="deg"></param>
        /// <returns></returns>
        public static double Sind(double deg)
        {
            return Math.Sin(DegToRad(deg));
        }
        public static float Sind(float deg)
        {
            // The float overloads convert in float, evaluate in double through Math, then narrow
            // the result to float.
            return Convert.ToSingle(Math.Sin(DegToRad(deg)));
        }
        /// <summary>
        /// 余弦を求める
        /// </summary>
        /// <param name="deg"></param>
        /// <returns></returns>
        public static double Cosd(double deg)
        {
            return Math.Cos(DegToRad(deg));
        }
        public static float Cosd(float deg)
        {
            return Convert.ToSingle(Math.Cos(DegToRad(deg)));
        }
        /// <summary>
        /// 正接を求める
        /// </summary>
        /// <param name="deg"></param>
        /// <returns></returns>
        public static double Tand(double deg)
        {
            return Math.Tan(DegToRad(deg));
        }
        public static float Tand(float deg)
        {
            return Convert.ToSingle(Math.Tan(DegToRad(deg)));
        }
        /// <summary>
        /// 正弦より角度を求める
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static double Asind(double d)
        {
            // Inputs outside [-1, 1] return 0 instead of NaN, which is the same value that
            // Asind(0) gives.
            if (d < -1 || 1 < d)
            {
                return 0;
            }
            return RadToDeg(Math.Asin(d));
        }
        public static float Asind(float d)
        {
            if (d < -1 || 1 < d)
            {
                return 0;
            }
            return RadToDeg(Convert.ToSingle(Math.Asin(d)));
        }
        /// <summary>
        /// 余弦より角度を求める
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static double Acosd(double d)
        {
            // Out-of-range input returns 0, which matches the result for Acosd(1).
            if (d < -1 || 1 < d)
            {
                return 0;
            }
            return RadToDeg(Math.Acos(d));
        }
        public static float Acosd(float d)
        {
            if (d < -1 || 1 < d)
            {
                return 0;
            }
            return RadToDeg(Convert.ToSingle(Math.Acos(d)));
        }
        /// <summary>
        /// 正接より角度を求める
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static double Atand(double d)
        {
            // Result lies strictly between -90 and 90 degrees.
            return RadToDeg(Math.Atan(d));
        }
        public static float Atand(float d)
        {
            return RadToDeg(Convert.ToSingle(Math.Atan(d)));
        }
        /// <summary>
        /// 偏角の修正
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="dx"></param>
        /// <returns></returns>
        public static double Atan2d(double dy, double dx)
        {
            double rtn;
            // The origin has no defined direction and is reported as 0.
            if (dx == 0 && dy == 0)
            {
                rtn = 0;
            }
            else
            {
                rtn = RadToDeg(Math.Atan2(dy, dx));
                // Math.Atan2 returns (-180, 180]; adding 360 to negatives maps the result to [0,
                // 360). For example, dy = -1, dx = 0 gives -90, which becomes 270.
                if (rtn < 0)
                {
                    rtn += 360;
                }
            }
            return rtn;
        }
        public static float Atan2d(float dy, float dx)
        {
            float rtn;
            if (dx == 0 && dy == 0)
            {
                rtn = 0F;
            }
            else
            {
                rtn = RadToDeg(Convert.ToSingle(Math.Atan2(dy, dx)));
                if (rtn < 0F)
                {
                    rtn += 360F;
                }
            }
            return rtn;
        }
        /// <summary>
        /// 四捨五入(エクセル後方互換用)
        /// </summary>
        /// <param name="dd"></param>
        /// <returns></returns>
        public static int RoundOff(double dd)
        {
            // Adds slightly more than one half before truncating toward zero, so values up to 4e-7
            // below a .5 boundary still round away from zero. For example, 2.4999996 gives 3.0 and
            // 3, and -2.5 gives -3.0000004 and -3. Convert.ToInt32 throws OverflowException
            // outside the int range.
            if (dd >= 0)
            {
                return Convert.ToInt32(Math.Truncate(dd + 0.5000004));
            }
            else
            {
                return Convert.ToInt32(Math.Truncate(dd - 0.5000004));
            }
        }
        /// <summary>
        /// 数値の丸め(エクセル後方互換用)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double RoundToHalfUnit(double dd, int decimals)
        {
            double tmp;

            // Doubling, rounding at one decimal coarser and halving snaps the value to steps of
            // 5×10^-decimals. For example, dd = 1.3 and decimals = 1 give 2.6, then 3, then 1.5;
            // dd = 1.2 gives 2.4, then 2, then 1.0.
            tmp = dd * 2;

            tmp = RoundHalfAway(tmp, decimals - 1);

            return tmp / 2;
        }

        /// <summary>
        /// 有効桁数13桁になるように調整した値を返す
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private static double RoundToSignificantDigits(double a)
        {
            int c;

            // Chooses a scale c so that the value keeps a fixed number of digits from its leading
            // one. Zero uses c = 13, and magnitudes at or below 1e-10 use a fixed c = 23.
            // Otherwise c = 13 − trunc(log10|a|): for 123.456, c = 11, so the value is rounded at
            // 1e-11; for 0.5, c = 13.
            if (a == 0)
                c = 13;
            else if (Math.Log10(Math.Abs(a)) <= -10)
                c = 23;
            else
                c = 13 - (int)Math.Truncate(Math.Log10(Math.Abs(a)));

            double n = Math.Pow(10, c);

            // Math.Round here uses the default banker's rounding. This step is what turns noise
            // such as 1.15 × 100 = 114.99999999999999 into exactly 115 before the callers
            // truncate.
            a = Math.Round(a * n);

            return (a / n);
        }

        /// <summary>
        /// 数値の丸め(エクセル処理統一用) ROUNDOFF(N, RX)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double RoundHalfAway(double dd, int decimals)
        {
            // A negative decimals value rounds to tens, hundreds and so on: 1234 with decimals =
            // -2 gives n = 0.01, then 12.34 + 0.5, truncated to 12, which is 1200.
            double n = Math.Pow(10.0, decimals);

            dd = RoundToSignificantDigits(dd);

            // Adds ±0.5 by sign and truncates toward zero, so halves go away from zero. For
            // example, 2.345 with decimals 2 gives 234.5 + 0.5 = 235, which is 2.35, and -2.345
            // gives -235, which is -2.35. Each intermediate is cleaned by
            // RoundToSignificantDigits.
            if (dd >= 0)
            {
                return RoundToSignificantDigits(Math.Truncate(RoundToSignificantDigits((dd * n) + 0.5)) / n);
            }
            else
            {
                return RoundToSignificantDigits(Math.Truncate(RoundToSignificantDigits((dd * n) - 0.5)) / n);
            }
        }

        /// <summary>
        /// 数値の丸め－５（偶数丸）(エクセル処理統一用) ROUND5(X, RX)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double RoundHalfEven(double dd, int decimals)
        {
            double n = Math.Pow(10.0, decimals);
            // wk1 is the first digit dropped at this precision, ten times the fraction of dd·n.
            // For 2.25 with decimals 1: 225 − 220 = 5. For 2.251: 225.1 − 220 = 5.1. Only an exact
            // 5 counts as a tie.
            double wk1 = Math.Abs(RoundToSignificantDigits(RoundToSignificantDigits(RoundToSignificantDigits(dd) * n * 10) - RoundToSignificantDigits(Math.Truncate(RoundToSignificantDigits(dd) * n) * 10)));
            double k = RoundToSignificantDigits(Math.Truncate(dd * n));
            // On an exact tie with an even kept digit the value is truncated; every other case
            // goes to half-away rounding. For example, 2.25 has k = 22, even, so the result is
            // 2.2; 2.35 has k = 23, odd, so it rounds to 2.4; 2.251 rounds to 2.3. For -2.25, k =
            // -22 is even, giving -2.2.
            if (wk1 == 5 && k == Math.Truncate(k / 2) * 2)
            {
                return TruncateDecimals(dd, decimals);
            }
            else
            {
                return RoundHalfAway(dd, decimals);
            }
        }

        /// <summary>
        /// 数値の切捨て(エクセル処理統一用) CUTOFF(N)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double TruncateDecimals(double dd, int decimals)
        {
            double n = Math.Pow(10.0, decimals);

            // Truncates toward zero after the noise cleanup. So 1.15 with decimals 2 stays 1.15,
            // because 114.99999999999999 is snapped to 115 first, and -1.239 gives -123.9, then
            // -123, which is -1.23.
            return (RoundToSignificantDigits(Math.Truncate(RoundToSignificantDigits(RoundToSignificantDigits(dd) * n)) / n));
        }

        /// <summary>
        /// 数値の切捨て２(エクセル処理統一用) CUTOFF(N)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double TruncateDecimalsApprox(double dd, int decimals)
        {
            double n = Math.Pow(10.0, decimals);

            double dd2;
            if (0 <= dd)
            {
                // The 4e-7 nudge lets a scaled product that falls just under an integer truncate
                // up to it; for example, 114.99999999999999 from 1.15 × 100 becomes 115.
                dd2 = Math.Truncate(dd * n + 0.00000040);
            }
            else
            {
                dd2 = Math.Truncate(dd * n - 0.00000040);
                // Math.Truncate goes toward zero. For negative input, stepping down once moves to
                // the floor, so this path rounds toward minus infinity rather than toward zero.
                if (dd2 > dd * n)
                {
                    dd2--;
                }
            }
            return dd2 / n;
        }

        /// <summary>
        /// 数値の切捨調整(エクセル後方互換用)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double fncut05(double dd, int decimals)
        {
            double tmp;

            // Truncation counterpart of RoundToHalfUnit: it truncates to steps of 5×10^-decimals.
            // For example, 1.3 with decimals 1 gives 2.6, then 2, then 1.0, and 1.7 gives 3.4,
            // then 3, then 1.5.
            tmp = dd * 2;

            tmp = TruncateDecimals(tmp, decimals - 1);

            return tmp / 2;
        }

        /// <summary>
        /// 数値の切上(エクセル処理統一用) ROUNDUP(N) X の符号を考慮して常に右に切上げる
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double RoundUpDecimals(double dd, int decimals)
        {
            double n = Math.Pow(10.0, decimals);

            dd = RoundToSignificantDigits(dd);

            // Adding ±0.9 instead of a full unit before truncating means that fractions under 0.1
            // of the last kept digit are dropped rather than rounded up. For example, 1.205 with
            // decimals 2 gives 121.4, then 121, which is 1.21, while 1.2005 gives 120.95, then
            // 120, which is 1.20. Negative values move away from zero: -1.205 gives -1.21.
            if (dd >= 0)
            {
                return RoundToSignificantDigits(Math.Truncate(RoundToSignificantDigits(dd * n + 0.900)) / n);
            }
            else
            {
                return RoundToSignificantDigits(Math.Truncate(RoundToSignificantDigits(dd * n - 0.900)) / n);
            }
        }

        /// <summary>
        /// 数値の切上げ2(負の数は切捨てする)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double RoundUpOrTruncate(double dd, int decimals)
        {
            // Values above -ErrDist, including tiny negatives, round up through RoundUpDecimals;
            // clearly negative values truncate toward zero instead, so -1.205 with decimals 2
            // gives -1.20.
            if (IsZeroOver(dd))
            {
                return RoundUpDecimals(dd, decimals);
            }
            else
            {
                return TruncateDecimals(dd, decimals);
            }
        }

        /// <summary>
        /// 数値の切上調整(エクセル後方互換用)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double RoundUpToHalf(double dd, int decimals)
        {
            double tmp;

            // Doubles, rounds up one decimal coarser and halves, giving steps of 5×10^-decimals:
            // 1.1 with decimals 1 gives 2.2, which RoundUpDecimals turns into 3.1 and then 3,
            // which gives 1.5.
            tmp = dd * 2;

            tmp = RoundUpDecimals(tmp, decimals - 1);

            return tmp / 2;
        }

        /// <summary>
        /// 数値の切上(ＣＰプログラムのＲｏｕｎｄＵｐ(N)のエミュレート)
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static double CeilingAwayDecimals(double dd, int decimals)
        {
            double n = Math.Pow(10.0, decimals);

            dd = RoundToSignificantDigits(dd);

            // True ceiling away from zero on the cleaned value, with no 0.9 threshold. For
            // example, 1.2005 with decimals 2 gives 120.05, which becomes 121 and then 1.21, where
            // RoundUpDecimals gives 1.20; -1.2005 gives -1.21.
            if (dd >= 0)
            {
                return RoundToSignificantDigits(Math.Ceiling(RoundToSignificantDigits(dd * n)) / n);
            }
            else
            {
                return RoundToSignificantDigits(Math.Floor(RoundToSignificantDigits(dd * n)) / n);
            }
        }

        /// <summary>
        /// DecimalPlus 有効桁数の足し算
        /// </summary>
        /// <param name="dd1"></param>
        /// <param name="dd2"></param>
        /// <returns></returns>
        public static double DecimalPlus(double dd1, double dd2)
        {
            try
            {
                decimal d1, d2;
                // Convert.ToDecimal keeps at most 15 significant digits of the double, so 0.1 +
                // 0.2 adds as 0.3 exactly instead of 0.30000000000000004.
                d1 = Convert.ToDecimal(dd1);
                d2 = Convert.ToDecimal(dd2);
                return Convert.ToDouble(d1 + d2);
            }
            catch
            {
                // NaN, infinities and magnitudes beyond decimal range make Convert.ToDecimal
                // throw, so the plain double sum is returned instead.
                return dd1 + dd2;
            }
        }
        /// <summary>
        /// DecimalPlus 有効桁数の足し算
        /// </summary>
        /// <param name="dd1"></param>
        /// <param name="dd2"></param>
        /// <returns></returns>
        public static double? DecimalPlus(double? dd1, double? dd2)
        {
            if (dd1 != null && dd2 != null)
            {
                return DecimalPlus((double)dd1, (double)dd2);
            }
            else
            {
                // Reached when either side is null; the lifted + operator then yields null.
                return dd1 + dd2;
            }
        }
        /// <summary>
        /// Minの拡張メソッド
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public static double Min(double val1, double val2)
        {
            // A NaN argument is ignored in favour of the other argument, unlike Math.Min, which
            // returns NaN; only when both are NaN is NaN returned.
            if (Double.IsNaN(val2))
            {
                return val1;
            }
            else if (Double.IsNaN(val1))
            {
                return val2;
            }
            else
            {
                return Math.Min(val1, val2);
            }
        }
        /// <summary>
        /// Maxの拡張メソッド
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public static double Max(double val1, double val2)
        {
            // Same NaN handling as Min: a single NaN argument is skipped, and two NaN arguments
            // give NaN.
            if (Double.IsNaN(val2))
            {
                return val1;
            }
            else if (Double.IsNaN(val1))
            {
                return val2;
            }
            else
            {
                return Math.Max(val1, val2);
            }
        }

        /// <summary>
        /// 階乗計算
        /// </summary>
        /// <param name="uOrg"></param>
        /// <returns></returns>
        public static double Factorial(int uOrg)
        {
            // 0! = 1 is handled explicitly; 1 also returns 1 because the loop does not run.
            if (uOrg == 0)
            {
                return 1D;
            }

            double dFact = uOrg;

            // Multiplies n by every integer from n−1 down to 2: 5 gives 5·4·3·2 = 120. A negative
            // input skips the loop and is returned unchanged. Results above 170! exceed the range
            // of double and become Infinity.
            for (int i = uOrg - 1; i > 1; i--)
            {
                dFact *= i;
            }
            return dFact;
        }

        /// <summary>
        /// MakeWParame下位ワード取出し
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int LOWORD(int n)
        {
            // The low 16 bits are sign-extended through short, so 0x0001FFFF yields -1 rather than
            // 65535.
            return (short)(n & 0xFFFF);
        }

        /// <summary>
        /// MakeWParame上位ワード取出し
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int HIWORD(int n)
        {
            // Shift, mask and cast to short: the upper 16 bits become a signed value, so
            // 0xFFFF0001 yields -1.
            return (short)((n >> 16) & 0xFFFF);
        }

        /// <summary>
        /// MakeWParame下位ワード取出し
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int LOWORD(IntPtr n)
        {
            // The pointer value is widened to long and then cast to int, keeping only its low 32
            // bits before the word is taken.
            return LOWORD((int)(long)n);
        }

        /// <summary>
        /// MakeWParame上位ワード取出し
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int HIWORD(IntPtr n)
        {
            return HIWORD((int)(long)n);
        }

        /// <summary>
        /// 値(度)を度、分、秒に分解して 
        /// 1分を60秒、1度を60分として単位を求める
        /// </summary>
        /// <param name="dSrc">処理対象値[degree(出力単位)]</param>
        /// <param name="rDAngle">度の単位[degree]</param>
        /// <param name="rMAngle">分の単位[分]</param>
        /// <param name="rSAngle">秒の単位[秒]</param>
        public static void DecodeAngle60(double dSrc, out int rDAngle, out int rMAngle, out double rSAngle)
        {
            // Converts degrees to arc-seconds so that all decomposition happens in DecodeSAngle60.
            DecodeSAngle60(dSrc * 60.0 * 60.0, out rDAngle, out rMAngle, out rSAngle);
        }
        /// <summary>
        /// 値(秒)を度、分、秒に分解して 
        /// 1分を60秒、1度を60分として単位を求める
        /// </summary>
        /// <param name="dSrc">処理対象値[秒(入力単位)]</param>
        /// <param name="rDAngle">度の単位[degree]</param>
        /// <param name="rMAngle">分の単位[分]</param>
        /// <param name="rSAngle">秒の単位[秒]</param>
        public static void DecodeSAngle60(double dSrc, out int rDAngle, out int rMAngle, out double rSAngle)
        {
            //---
            // 処理は、少数表示のままで行う
            //---

            //[degree]
            double dHoge_dAngle = System.Math.Truncate(dSrc / 60.0 / 60.0);
            // Parts are found by truncation toward zero, so each part carries the input's sign.
            // For example, 3725.5 s gives 1°, then 125.5 s remaining, then 2′ and 5.5″; -3661 s
            // gives -1°, -1′, -1″.
            double dHoge_Sec = dSrc - dHoge_dAngle * 60.0 * 60.0;

            rDAngle = (int)dHoge_dAngle;

            //[分]
            double tempSec = dHoge_Sec / 60.0;
            dHoge_dAngle = System.Math.Truncate(tempSec);
            dHoge_Sec -= dHoge_dAngle * 60.0;
            rMAngle = (int)dHoge_dAngle;
            //[秒]
            rSAngle = dHoge_Sec;
            //誤差により60秒に丸め込まれた場合
            if (IsZero(System.Math.Abs(rSAngle) - 60.0))
            {
                // Seconds within ErrDist of ±60 are carried into minutes in the direction of the
                // input's sign, and a resulting ±60 minutes is carried again into degrees.
                rMAngle = (IsZeroGR(dSrc) ? rMAngle + 1 : rMAngle - 1);
                rSAngle = 0.0;
                if (IsZero(System.Math.Abs(rMAngle) - 60.0))
                {
                    rDAngle = (0.0 < dSrc ? rDAngle + 1 : rDAngle - 1);
                    rMAngle = 0;
                }
            }
        }
        /// <summary>
        /// 入力値の最小公倍数を求める
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public static int Calc最小公倍数(int val1, int val2)
        {
            //+++ ２数の積を最大公約数で割ると最小公倍数
            return ((val1 * val2) / Calc最大公約数(val1, val2));
        }
        /// <summary>
        /// 最大公約数を求める
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        public static int Calc最大公約数(int val1, int val2)
        {
            // Euclid's algorithm: (12, 18) → (18, 12) → (12, 6) → (6, 0), which returns 6.
            if (val2 == 0)
            {
                return val1;
            }
            else
            {
                return Calc最大公約数(val2, val1 % val2);
            }
        }
        /// <summary>
        /// 画面左右判定
        /// </summary>
        public static ePointSide GetSide(double x1, double y1, double x2, double y2, double tx, double ty)
        {
            Vector2D vect_a, vect_b;
            // a runs from the first point to the target and b from the first point to the second,
            // so the sign of cross(a, b) tells which side of the directed line the target lies on.
            vect_a = new Vector2D(tx - x1, ty - y1);
            vect_b = new Vector2D(x2 - x1, y2 - y1);
            //外積を求める
            double dCross = Vector2D.外積(vect_a, vect_b);
            // The tolerance applies to the raw cross product, which grows with segment length and
            // the target's distance from the line, not to a distance.
            if (IsZero(dCross))
            {
                return ePointSide.Online;
            }
            else if (IsZeroOver(dCross))
            {
                // Reached only when the cross product is at least ErrDist. With p1 = (0,0) and p2
                // = (0,1), target (1,0) gives cross = 1, which is Right, and (-1,0) gives -1,
                // which is Left, when y points up.
                return ePointSide.Right;
            }
            return ePointSide.Left;
        }
        #endregion


    }


}
