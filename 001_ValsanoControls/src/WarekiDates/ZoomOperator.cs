/*
 * Maps continuous zoom factors to integer levels and back. ZoomLevelBase stores only the level.
 * Setting Zoom snaps to a level through LevelFromZoom, reading Zoom converts the level back, and
 * TryStep moves one level at a time within 0..MaxZoomLevel. StepZoomLevels uses a fixed table of
 * 13 factors, and ExponentialZoomLevels uses powers of 1.5 with level 5 at 1.0.
 */
using System;

namespace WarekiDates
{
    internal abstract class ZoomLevelBase
    {
        private int m_zoomLevel;

        protected abstract int LevelFromZoom(double zoom);

        protected abstract double ZoomFromLevelConcrete(int level);

        internal abstract int MaxZoomLevel { get; }

        internal ZoomLevelBase(double initzoom)
        {
            // This calls an abstract method from the base constructor. It works for StepZoomLevels
            // because C# runs the derived field initializer that builds m_ZoomTable before the
            // base constructor body.
            m_zoomLevel = LevelFromZoom(initzoom);
        }

        internal bool TryStep(bool zoomout)
        {
            if (zoomout)
            {
                if (m_zoomLevel > 0)
                {
                    m_zoomLevel--;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (m_zoomLevel < MaxZoomLevel)
                {
                    m_zoomLevel++;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        internal bool IsAtMaxLevel()
        {
            return m_zoomLevel == MaxZoomLevel;
        }
        internal bool IsAtMinLevel()
        {
            return m_zoomLevel == 0;
        }

        internal double Zoom
        {
            get { return ZoomFromLevelConcrete(m_zoomLevel); }
            set { m_zoomLevel = LevelFromZoom(value); }
        }

        internal int ZoomLevel
        {
            get { return m_zoomLevel; }
            // No clamping here: callers must keep the value within 0..MaxZoomLevel.
            set { m_zoomLevel = value; } 
        }
    }

    /// <summary>
    /// 任意のサイズの縮小
    /// 0.1、0.15、0.25、0.333、0.5、0.75、1、1.25、1.5、2、3、4、8
    /// </summary>
    internal class StepZoomLevels : ZoomLevelBase
    {
        private double[] m_ZoomTable = { 0.1, 0.15, 0.25, 0.333, 0.5, 0.75, 1, 1.25, 1.5, 2, 3, 4, 8 };

        public StepZoomLevels(double initzoom)
            : base(initzoom)
        {
        }

		protected override int LevelFromZoom(double zoom)
		{
			// Returns the index of the nearest entry. A zoom at or below the first entry gives 0,
			// and one above the last gives the last index. z1·z2 ≤ 0 means the zoom lies between
			// two neighbours, and ties go to the lower one: 0.6 lies between 0.5 and 0.75, and
			// |−0.1| ≤ 0.15, so the level is 4. The table must stay ascending for this sign test
			// to work.
			double z1 = m_ZoomTable[0] - zoom;
			
			if (z1 >= 0)
			{
				return 0;
			}
			
			for (int i = 1; i < m_ZoomTable.Length; ++i)
			{
				double z2 = m_ZoomTable[i] - zoom;
				if ((z1 * z2) <= 0)
				{
					if (System.Math.Abs(z1) <= System.Math.Abs(z2))
					{
						return i - 1;
					}
					else
					{
						return i;
					}
				}
				else
				{
					z1 = z2;
				}
			}
			
			return m_ZoomTable.Length - 1;
		}

        protected override double ZoomFromLevelConcrete(int level)
        {
            return m_ZoomTable[level];
        }

        internal override int MaxZoomLevel
        {
            get { return m_ZoomTable.Length - 1; }
        }
    }

    /// <summary>
    /// 1.5倍刻み(レベル5で等倍)
    /// </summary>
    internal class ExponentialZoomLevels : ZoomLevelBase
    {
        public ExponentialZoomLevels(double initzoom)
            : base(initzoom)
        {
        }

        private const int NormalPosition = 5;
        private const double NormalPositionZoom = 1.0;
        private const double ZoomRate = 1.5;

        protected override int LevelFromZoom(double zoom)
        {
            // Takes the rounded base-1.5 logarithm and adds 5: zoom 2.25 gives log 2 and level 7,
            // and zoom 1.0 gives level 5.
            return (int)(Math.Round((Math.Log(zoom / NormalPositionZoom, ZoomRate)) + NormalPosition));
        }

        protected override double ZoomFromLevelConcrete(int level)
        {
            return NormalPositionZoom * (Math.Pow(ZoomRate, level - NormalPosition));
        }

        internal override int MaxZoomLevel
        {
            get { return 10; }
        }

    }

}
