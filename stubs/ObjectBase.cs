// Stand-in of the host program's framework (IXRANEX.Managed): the model objects that the DOE
// library links to, with only the members that it calls. Not the host's code.
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
    public class Document
    {
        public string FilePath { get; set; }
    }

    public class ObjectBase
    {
        [XmlIgnore()]
        public Document Document { get; set; }
    }

    // The form in which the host writes a link to XML.
    public class Linker<T> : ObjectBase
    {
    }

    public class Reference : ObjectBase
    {
        public ObjectBase Prototype { get; set; }
    }

    public class PointExpression
    {
        public PointExpression(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
    }

    public class DesignPoint : ObjectBase
    {
        public PointExpression Point { get; set; }
        public double X { get { return Point.X; } }
        public double Y { get { return Point.Y; } }
        public double Z { get { return Point.Z; } }
        public bool IsDesignParam { get; set; }
    }

    public class Variable
    {
        public Variable(double value)
        {
            Value = value;
        }
        public double Value { get; private set; }
    }

    public class DesignVariable : ObjectBase
    {
        public Variable Variable { get; set; }
        public double Value { get { return Variable.Value; } }
        public bool IsDesignParam { get; set; }
    }

    public class Function : ObjectBase
    {
        public bool IsPerformanceIndex { get; set; }
    }

    public class UserSubroutine
    {
        public class Result : ObjectBase
        {
            public bool IsPerformanceIndex { get; set; }
        }
    }
}
