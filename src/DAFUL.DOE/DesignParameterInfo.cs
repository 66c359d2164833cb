/*
 * Describes each design parameter of a DOE study: which design point coordinate or design variable
 * it drives, its lower and upper bounds, and the case code it takes in every run. CalculateDesigns
 * turns a parameter list into per-parameter columns of level codes through DesignArrayMaker.
 * ChangeCaseValue maps those codes to real values between the bounds, and ChangeTargetValue writes
 * a chosen value back to the target. DOEInformationBase holds the linked target, resolving a
 * Reference to its Prototype, and a run flag. The serialized bound, value-type and run-flag
 * setters call SetModified only on an actual change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections;

namespace IXRANEX.Managed.DAFUL.DOE
{
    /// <summary>
    /// One run's entry for a parameter, holding its case code and resulting value. By default an
    /// entry is not user input, is included in runs, and has RunIndex -1.
    /// </summary>
    [Serializable]
    public class DesignParameterCase
    {        
        public DesignParameterCase()
        {
            IsInput = false;
            IsRun = true;
            RunIndex = -1;
        }
        public bool IsInput { get; set; }
        public double Value { get; set; }
        public int Case { get; set; }
        public int RunIndex { get; set; }
        public bool IsRun { get; set; }
    }
    [Serializable]
    public class DesignParameterInfo : DOEInformationBase
    {
        /// <summary>
        /// X, Y and Z read a coordinate of a DesignPoint target; None, or any other value, reads a
        /// DesignVariable's value.
        /// </summary>
        public enum ValueType
        {
            X = 0,            
            Y = 1,
            Z = 2,            
            None = 3
        }

        List<DesignParameterCase> m_lstCases;
        public DesignParameterInfo()
        {            
            m_lstCases = new List<DesignParameterCase>();
        }
        /// <summary>
        /// Serialized face of the private Lower; code that writes Lower directly, as
        /// LinkRequestUpdate does, skips SetModified.
        /// </summary>
        [XmlElement(ElementName = "Lower")]
        public double _Lower
        {
            get
            {
                return Lower;
            }
            set
            {
                if(Lower != value)
                {
                    SetModified();
                    Lower = value;
                }
            }
        }
        private double Lower { get; set; }
        [XmlElement(ElementName = "Upper")]
        public double _Upper
        {
            get
            {
                return Upper;
            }
            set
            {
                if (Upper != value)
                {
                    SetModified();
                    Upper = value;
                }
            }
        }
        private double Upper { get; set; }
        [XmlElement("ValueType", typeof(ValueType))]
        public ValueType TypeOfValue
        {
            get
            {
                return Type;
            }
            set
            {
                if(Type != value)
                {
                    SetModified();
                    Type = value;
                }
            }
        }
        private ValueType Type { get; set; }
        [XmlIgnore()]
        public double Current
        {
            // Type X, Y or Z requires the resolved target to be a DesignPoint, and any other Type
            // requires a DesignVariable; a mismatch makes the as-cast null and the getter throws.
            get
            {
                ObjectBase owner = Target;
                if(Target is Reference)
                {
                    owner = (Target as Reference).Prototype;
                }
                switch (Type)
                {
                    case ValueType.X:
                        {
                            return (owner as DesignPoint).X;
                        }
                    case ValueType.Y:
                        {
                            return (owner as DesignPoint).Y;                            
                        }
                    case ValueType.Z:
                        {
                            return (owner as DesignPoint).Z;                            
                        }
                    default:
                        {
                            return (owner as DesignVariable).Value;
                        }
                }                
            }            
        }
        [XmlIgnore()]
        public double[] Values
        {
            // Only cases with IsRun set contribute, in list order, so the array can be shorter
            // than Cases.
            get
            {
                List<double> lst = new List<double>();
                foreach(DesignParameterCase dsc in Cases)
                {
                    if (dsc.IsRun)
                    {
                        lst.Add(dsc.Value);
                    }                    
                }
                return lst.ToArray();
            }
        }
        /// <summary>
        /// Compares case codes position by position, so the same codes in another order do not
        /// match.
        /// </summary>
        public bool IsSameCases(List<int> lst)
        {
            if(Cases.Count != lst.Count)
            {
                return false;
            }
            for (int n = 0; n < lst.Count; n++)
            {
                if(lst[n] != Cases[n].Case)
                {
                    return false;
                }
            }
            return true;
        }
        public List<int> GetCases()
        {
            List<int> lst = new List<int>();
            foreach(DesignParameterCase dsc in Cases)
            {
                lst.Add(dsc.Case);
            }
            return lst;
        }
        [XmlArray("Cases")]
        [XmlArrayItem(typeof(DesignParameterCase), ElementName = "Case")]
        public List<DesignParameterCase> Cases
        {
            get
            {
                return m_lstCases;
            }
            // The current list is cleared first, and a null value leaves that empty list in place,
            // so Cases is not null after this setter.
            set
            {
                SetModified();
                m_lstCases.Clear();
                if (value == null) return;
                m_lstCases = value;
            }
        }
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            if (objNotifier == Target)
            {
                if (arg.Reason == NotifyReason.GeometryChanged || arg.Reason == NotifyReason.ParameterChanged
                        || arg.Reason == NotifyReason.ValueChange)
                {
                    // Target changes reset the bounds to 10% either side of the current value, and
                    // dSign keeps Lower below Upper for negatives. Current 50 gives 45 and 55,
                    // Current -50 gives -55 and -45, and zero gives -1 and 1.
                    if (Current == 0)
                    {
                        Lower = -1;
                        Upper = 1;
                    }
                    else
                    {
                        double dSign = Current < 0 ? -1 : 1;
                        Lower = Current * ((100 - dSign * 10) * 0.01);
                        Upper = Current * ((100 + dSign * 10) * 0.01);
                    }
                    // The level count comes from a DOESimulationAttribute container; with any
                    // other container it stays 0.
                    uint nLevel = 0;
                    if (Container is DOESimulationAttribute)
                    {
                        nLevel = (Container as DOESimulationAttribute)._Level;
                    }
                    ChangeCaseValue(GetCaseFormat(GetCases()), nLevel);
                }
                else if (Container is DOESimulationAttribute)
                {
                    ObjectBase obj = Target;
                    if (Target is Reference)
                    {
                        obj = (Target as Reference).Prototype;
                    }
                    // A rename, or a target no longer flagged as a design parameter, is passed to
                    // the container as NameChanged and returns before the base handler runs. Other
                    // notifications fall through to the base handler.
                    if (arg.Reason == NotifyReason.NameChanged ||
                         (obj is DesignPoint && (obj as DesignPoint).IsDesignParam == false)
                        || (obj is DesignVariable && (obj as DesignVariable).IsDesignParam == false))
                    {
                        (Container as DOESimulationAttribute).LinkRequestUpdate(objNotifier, new LinkEventArgs(NotifyReason.NameChanged));
                        return;
                    }
                }
            }
            base.LinkRequestUpdate(objNotifier, arg);
        }        
        /// <summary>
        /// case_format is the sorted list of distinct case codes: negatives lie below the centre, 0
        /// sits at Current, and positives lie above. The first code maps to Lower and the last to
        /// Upper, while value counts the non-zero codes seen so far.
        /// </summary>
        public void ChangeCaseValue(List<int> case_format, uint nLevel)
        {
            double dLevelInterval = 1;
            int nMin = 0;
            int nMax = 0;

            foreach(int n in case_format)
            {
                if(n < 0)
                {
                    nMin++;
                }
                else if(n > 0)
                {
                    nMax++;
                }                
            }
            int value = 0;
            List<double> lstValues = new List<double>();
                        
            for(int n =0; n < case_format.Count; n++)
            {
                if(case_format[n] == 0)
                {
                    lstValues.Add(Current);
                    continue;
                }
                if (n == 0)
                {
                    lstValues.Add(Lower);
                }
                else if(n == case_format.Count - 1)
                {
                    lstValues.Add(Upper);
                }
                else if(1 == nLevel % 2)
                {
                    // Odd level counts spread negatives evenly from Lower to Current and positives
                    // from Current to Upper. Example: nLevel 5, codes -2,-1,0,1,2, bounds 45 and
                    // 55 and Current 50 give nMin=nMax=2. Then -1 gives 45+2.5*1=47.5 and 1 gives
                    // 50+2.5*(2+1-2)=52.5, for values 45, 47.5, 50, 52.5, 55.
                    if (case_format[n] < 0)
                    {
                        dLevelInterval = (Current - Lower) / nMin;
                        lstValues.Add(Lower + dLevelInterval * value);
                    }
                    else
                    {
                        dLevelInterval = (Upper - Current) / nMax;
                        lstValues.Add(Current + dLevelInterval * (value + 1 - nMax));
                    }
                }
                else
                {
                    // Even level counts space all non-zero codes evenly over the whole range;
                    // nLevel 4 with codes -2,-1,1,2 and bounds 45 and 55 gives 45, 48.33, 51.67,
                    // 55.
                    dLevelInterval = (Upper - Lower) / (nLevel - 1);
                    lstValues.Add(Lower + dLevelInterval * value);
                }
                value++;
            }
            // Cases flagged IsInput keep their value; every other case takes the value at its
            // code's position in case_format.
            foreach(DesignParameterCase dsc in Cases)
            {
                if(!dsc.IsInput)
                {
                    dsc.Value = lstValues[case_format.IndexOf(dsc.Case)];
                }
            }
        }


        /// <summary>
        /// Returns the distinct codes in ascending order, e.g. 1,-1,1,-1 gives -1,1.
        /// </summary>
        public static List<int> GetCaseFormat(List<int> lst)
        {
            List<int> lstFormat = new List<int>();
            
            for (int n = 0; n < lst.Count; n++)
            {
                if (!lstFormat.Contains(lst[n]))
                {
                    lstFormat.Add(lst[n]);
                }
            }
            lstFormat.Sort();
            return lstFormat;
        }

        /// <summary>
        /// Returns each parameter's column of level codes, one per generated run, or null when
        /// generation fails. nLevel and nRun are in-out: User_Define derives nLevel from nRun and
        /// keeps nRun, and every other type writes the generated run count back to nRun.
        /// </summary>
        public static Dictionary<DesignParameterInfo, List<int>> CalculateDesigns(
            DOEType type, List<DesignParameterInfo> lstDP, ref int nLevel, ref int nRun)
        {
            ArrayList aryTable = new ArrayList();
            Dictionary<DesignParameterInfo, List<int>> dicDesign = new
                Dictionary<DesignParameterInfo, List<int>>();

            int nDPS = lstDP.Count;
            int iMethod = 0;
            switch (type)
            {
                case DOEType.Parameter_Study:
                    {
                        iMethod = 2;
                        break;
                    }
                case DOEType.Full_Factorial:
                    {
                        iMethod = 1;
                        break;
                    }
                case DOEType.Placket_Burman:
                    {
                        iMethod = 0;
                        break;
                    }
                case DOEType.Orthogonal_Array:
                    {
                        // Orthogonal arrays use the two-level Taguchi table only for nLevel 2, and
                        // the three-level one otherwise.
                        iMethod = (nLevel == 2) ? 3 : 4;
                        break;
                    }
                case DOEType.User_Define:
                    {
                        iMethod = 1;
                        break;
                    }
            }
            // The starting count only reaches the Taguchi builders; methods 0 to 2 replace it with
            // their own computed count.
            int nRuns = 0;
            if (type == DOEType.User_Define)
            {
                nRuns = nRun;
                // User_Define builds a full factorial with the smallest level count whose nDPS-th
                // power reaches nRun. For example, nRun 10 with 2 parameters gives nLevel 4 and 16
                // generated rows, while nRun stays 10.
                nLevel = Convert.ToInt32(Math.Ceiling(Math.Pow(nRun, 1 / Convert.ToDouble(nDPS))));
            }
            else if (type == DOEType.Full_Factorial)
            {
                nRuns = Convert.ToInt32(Math.Pow(nLevel, nDPS));
            }
            else if (type == DOEType.Placket_Burman)
            {
                nRuns = nLevel * nDPS;
            }
            else if (type == DOEType.Orthogonal_Array)
            {
                nRuns = nDPS;
            }
            if (!DesignArrayMaker.GenerateDesignArray(iMethod, nLevel, nDPS, ref nRuns, ref aryTable))
            {
                return null;
            }
            if (type != DOEType.User_Define)
            {
                nRun = nRuns;
            }
            // aryTable is row-major with one entry per parameter per run, so entry n+m of a row
            // belongs to lstDP[m]; this loop splits the rows into per-parameter lists in run
            // order.
            for (int n = 0; n < aryTable.Count; n += lstDP.Count)
            {
                for (int m = 0; m < lstDP.Count; m++)
                {
                    if (!dicDesign.ContainsKey(lstDP[m]))
                    {
                        dicDesign.Add(lstDP[m], new List<int>());
                    }
                    dicDesign[lstDP[m]].Add((int)(aryTable[n + m]));
                }
            }
            return dicDesign;
        }
        /// <summary>
        /// Writes dValue into the coordinate or variable selected by Type, replacing the whole
        /// PointExpression or Variable. Any exception, including a target of the wrong kind for
        /// Type, yields false.
        /// </summary>
        public bool ChangeTargetValue(double dValue)
        {
            try
            {
                ObjectBase owner = Target;
                if (Target is Reference)
                {
                    owner = (Target as Reference).Prototype;
                }                
                DesignPoint point = owner as DesignPoint;
                switch (Type)
                {
                    case ValueType.X:
                        {
                            point.Point = new PointExpression(dValue, point.Y,
                                point.Z);
                            break;
                        }
                    case ValueType.Y:
                        {
                            point.Point = new PointExpression(point.X, dValue,
                                point.Z);
                            break;
                        }
                    case ValueType.Z:
                        {
                            point.Point = new PointExpression(point.X, point.Y,
                                dValue);
                            break;
                        }
                    default:
                        {
                            (owner as DesignVariable).Variable = new Variable(dValue);
                            break;
                        }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
    /// <summary>
    /// Keeps the target object in a Link owned by this container and serialized through
    /// Linker&lt;ObjectBase&gt;, along with a serialized run flag.
    /// </summary>
    [Serializable]
    public class DOEInformationBase : LinkContainer
    {
        Link<ObjectBase, LinkContainer.Update, LinkContainer.Destroy, LinkContainer.None> m_Target;

        public DOEInformationBase()
        {
            m_Target = new Link<ObjectBase, LinkContainer.Update, LinkContainer.Destroy, LinkContainer.None>(this);
        }
        [XmlElement(typeof(Linker<ObjectBase>))]
        public ObjectBase Target
        {
            get
            {
                return m_Target.Object;
            }
            set
            {
                m_Target.Object = value;
            }
        }
        [XmlIgnore()]
        public string Path
        {
            // Both path properties read the file path of the resolved target's document; Path
            // keeps only the file name, and FullPath keeps the whole path.
            get
            {
                ObjectBase owner = Target;
                if (owner is Reference)
                {
                    owner = (owner as Reference).Prototype;
                }
                return System.IO.Path.GetFileName(owner.Document.FilePath);
            }
        }
        [XmlIgnore()]
        public string FullPath
        {
            get
            {
                ObjectBase owner = Target;
                if (owner is Reference)
                {
                    owner = (owner as Reference).Prototype;
                }
                return owner.Document.FilePath;
            }
        }
        int m_nIndex;
        /// <summary>
        /// Index is neither serialized nor marks the object modified.
        /// </summary>
        [XmlIgnore()]
        public int Index
        {
            get
            {
                return m_nIndex;
            }
            set
            {
                m_nIndex = value;
            }
        }        
        [XmlElement(ElementName = "IsRun")]
        public bool UseRun
        {
            get
            {
                return IsRun;
            }
            set
            {
                if(IsRun != value)
                {
                    SetModified();
                    IsRun = value;
                }
            }
        }
        bool IsRun { get; set; }
    }
}
