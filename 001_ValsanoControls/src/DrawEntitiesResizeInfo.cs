/*
 * Holds one resize: the element group, a base point, the control-point type and a PointD zoom.
 * Copies of the struct share the same Group list.
 */
using System;
using System.Collections.Generic;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;
using Valsano.Controls.DrawEntities;

namespace Valsano.Controls {
    public struct DrawEntitiesResizeInfo {
        public List<IDrawElement> Group;
        public PointD BasePoint;
        public 制御点Type Type;
        public PointD Zoom;
    }
}
