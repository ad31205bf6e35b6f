/*
 * Lets several callers, each identified by a key, apply transforms to a shared Graphics and later
 * undo only their own. StartTransform registers a key and, for the first key on a Graphics,
 * records the translation of its current matrix. Transform calls update both the Graphics and the
 * key's recorded state. RestoreTransform rebuilds the matrix from the recorded base offset plus
 * every other key's state, then forgets the key. Calls with a key that was never started or has
 * already been restored do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace Valsano.Utils.Drawing
{
	public static class GraphicsTransformUtility
	{
		/// <summary>
		/// Static and keyed by the caller's object, so a key stays registered until
		/// RestoreTransform removes it.
		/// </summary>
		static Dictionary<object, TransformState> _states = new Dictionary<object, TransformState>();
		static Dictionary<Graphics, BaseTransformState> _base = new Dictionary<Graphics, BaseTransformState>();

		/// <summary>
		/// Graphicsの変換マトリックスを変更します。
		/// </summary>
		/// <param name="key">RestoreTransform関数で指定するキー情報</param>
		public static void TranslateTransform(object key, float dx, float dy)
		{
			if (_states.ContainsKey(key))
			{
				TransformState st = _states[key];
				st.OffsetX += dx;
				st.OffsetY += dy;
				st.Graphics.TranslateTransform(dx, dy);
			}
		}

		public static void RotateTransform(object key, float angle)
		{
			if (_states.ContainsKey(key))
			{
				TransformState st = _states[key];
				st.Angle += angle;
				st.Graphics.RotateTransform(angle);
			}
		}

		public static void ScaleTransform(object key, float sx, float sy)
		{
			if (_states.ContainsKey(key))
			{
				TransformState st = _states[key];
				// Scale replaces the recorded values instead of multiplying them, while offsets
				// and angles accumulate: two ScaleTransform calls of 2 record only 2, though the
				// Graphics has scaled by 4.
				st.ScaleX = sx;
				st.ScaleY = sy;
				st.Graphics.ScaleTransform(sx, sy);
			}
		}

		/// <summary>
		/// Resets only the Graphics; recorded key states are unchanged.
		/// </summary>
		public static void ResetTransform(Graphics g)
		{
			g.ResetTransform();
		}

		/// <summary>
		/// 変換マトリックスを無視する座標・角度・スケールを保存します。
		/// </summary>
		public static void StartTransform(object key, Graphics g)
		{
			if (!_states.ContainsKey(key))
			{
				_states.Add(key, new TransformState(g));
			}

			if (!_base.ContainsKey(g))
			{
				_base.Add(g, new BaseTransformState(g));
			}

		}

		public static void RestoreTransform(object key)
		{
			if (_states.ContainsKey(key))
			{
				TransformState selfState = _states[key];
				// The other keys on this Graphics, replayed after the base offset in the
				// dictionary's enumeration order.
				TransformState[] hoge = _states.Values.Where(q => q != selfState && q.Graphics == selfState.Graphics).ToArray();

				selfState.Graphics.ResetTransform();
				BaseTransformState baseTrans = _base[selfState.Graphics];
				baseTrans.ApplyOffset(selfState.Graphics);

				foreach (var st in hoge)
				{
					st.ApplyTo(selfState.Graphics);
				}

				_states.Remove(key);
				// Once no key uses this Graphics, its base offset is dropped, so the next
				// StartTransform records a fresh one.
				if (_states.Values.Count(q => q.Graphics == selfState.Graphics) == 0)
				{
					_base.Remove(selfState.Graphics);
				}
			}
		}

		internal class TransformState
		{
			internal TransformState(Graphics g)
			{
				this.Graphics = g;
				this.Angle = 0f;
				this.OffsetX = 0f;
				this.OffsetY = 0f;
				this.ScaleX = 1f;
				this.ScaleY = 1f;
			}
			internal Graphics Graphics { get; private set; }
			internal float Angle { get; set; }
			internal float OffsetX { get; set; }
			internal float OffsetY { get; set; }
			internal float ScaleX { get; set; }
			internal float ScaleY { get; set; }

			internal void ApplyTo(Graphics g)
			{
				g.TranslateTransform(this.OffsetX, this.OffsetY);
				g.RotateTransform(this.Angle);
				//この順番を逆にするとダメだった
				g.ScaleTransform(this.ScaleX, this.ScaleY);
			}
		}
		internal class BaseTransformState
		{
			internal BaseTransformState(Graphics g)
			{
				// Only the translation of the matrix is captured; any rotation or scale present at
				// StartTransform is not reapplied by RestoreTransform.
				OffsetX = g.Transform.OffsetX;
				OffsetY = g.Transform.OffsetY;

			}
			internal float OffsetX { get; private set; }
			internal float OffsetY { get; private set; }
			internal void ApplyOffset(Graphics g)
			{
				g.TranslateTransform(this.OffsetX, this.OffsetY);
			}
		}
	}
}
