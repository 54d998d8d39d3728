/*
 * Result of hit-testing a chart primitive: the primitive, which part of it was hit, and its axis.
 * Empty is one shared instance with no primitive and the part Nowhere; IsEmpty checks only the
 * primitive.
 */
namespace ChartEngines.Interfaces
{
    public class PrimitiveAtMousePosition
    {
        public IPrimitiveOfChart Primitive { get; private set; }
        public PartsOfPrimitive Parameter { get; private set; }
        public IAcValueAxis Axis { get; set; }

        /// <summary>
        /// Copies the primitive's axis, so primitive must not be null; Parameter stays at the
        /// enum's default value.
        /// </summary>
        public PrimitiveAtMousePosition(IPrimitiveOfChart primitive)
        {
            Primitive = primitive;
            Axis = primitive.Axis;
        }

        public PrimitiveAtMousePosition(IPrimitiveOfChart primitive, PartsOfPrimitive parameter) : this(primitive)
        {
            Parameter = parameter;
        }

        private PrimitiveAtMousePosition()
        {
            Primitive = null;
            Parameter = PartsOfPrimitive.Nowhere;
        }

        /// <summary>
        /// Shared by every caller, so assigning Axis on Empty changes it everywhere.
        /// </summary>
        private static readonly PrimitiveAtMousePosition _Empty = new PrimitiveAtMousePosition();
        public static PrimitiveAtMousePosition Empty { get { return _Empty; } }
        public bool IsEmpty
        {
            get
            {
                return Primitive == null;
            }
        }
    }
}
