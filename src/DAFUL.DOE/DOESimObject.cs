using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using IXRANEX.Managed;
using IXRANEX.Managed.Collections;

namespace IXRANEX.Managed.DAFUL.DOE
{
    /// <summary>
    /// 설계변동 해석을 위해 필요한 속성을 정의한 클래스
    /// </summary>
	[Serializable()]
	public class DOESimulationAttribute : AttributeBase
	{
        /// <summary>
        /// These lists belong to the older document format. Only OnDeserialization reads them: it
        /// moves them into the collections below and then sets them to null.
        /// </summary>
        [Obsolete]
		List<Child<DesignParameterInfo, LinkContainer.Update>> m_lstDesignParam;

        [Obsolete]
		List<Child<PerformanceIndexInfo, LinkContainer.Update>> m_lstPerformaceIndex;

		LinkListCollection<DesignParameterInfo, Child<DesignParameterInfo, LinkContainer.Update>,
		   List<Child<DesignParameterInfo, LinkContainer.Update>>> m_DesignParamCollection;

		LinkListCollection<PerformanceIndexInfo, Child<PerformanceIndexInfo, LinkContainer.Update>,
		   List<Child<PerformanceIndexInfo, LinkContainer.Update>>> m_PerformaceIndexCollection;

      
		bool m_bUseSimResultPath;

        /// <summary>
        /// DOESimulationAttribute의 생성자 Method
        /// </summary>
		public DOESimulationAttribute()
		{
			m_DesignParamCollection = new LinkListCollection<DesignParameterInfo, Child<DesignParameterInfo, LinkContainer.Update>,
		 List<Child<DesignParameterInfo, LinkContainer.Update>>>(this);

			m_PerformaceIndexCollection = new LinkListCollection<PerformanceIndexInfo, Child<PerformanceIndexInfo, LinkContainer.Update>,
		   List<Child<PerformanceIndexInfo, LinkContainer.Update>>>(this);

			// Defaults are a parameter study at level 2 with 20 runs, with the graphic file and
			// the simulation result path switched on. The other flags start false.
			this.DOEType = DOEType.Parameter_Study;
			this.Level = 2;
			this.Run = 20;
			this.IsCreateGraphicFile = true;
			this.m_bUseSimResultPath = true;
		}

        /// <summary>
        /// DOEType 을 설정/얻어오는 Property
        /// </summary>
		[XmlElement("DOEType")]
		public DOEType TypeOfDOE
		{
			get { return this.DOEType; }
			set
			{
				// Every public setter follows this rule: the object is marked modified only when
				// the value actually changes.
				if (this.DOEType != value)
				{
					this.SetModified();
                    this.DOEType = value;
				}
			}
		}

        /// <summary>
        /// This is the private store behind TypeOfDOE. The XML element keeps this name.
        /// </summary>
        DOEType DOEType
        {
            get;
            set;
        }

        /// <summary>
        /// level 을 설정/얻어오는 Property
        /// </summary>
		[XmlElement("Level")]
		public uint _Level
		{
			get { return Level; }
			set
			{
                if (Level != value)
                {
                    this.SetModified();
                    Level = value;
                }
			}
		}

        uint Level
        {
            get;
            set;
        }

        /// <summary>
        /// Run 을 설정/얻어오는 Property
        /// </summary>
		[XmlElement("Run")]
		public double _Run
		{
			get { return Run; }
			set
			{
                if (Run != value)
                {
                    this.SetModified();
                    Run = value;
                }
			}
		}

        double Run
        {
            get;
            set;
        }

        /// <summary>
        /// Result Path 을 설정/얻어오는 Property
        /// </summary>
		[XmlElement("ResultPath")]
		public string _ResultPath
		{
			get { return ResultPath; }
			set
			{
                if (ResultPath != value)
                {
                    this.SetModified();
                    ResultPath = value;
                }
			}
		}

        string ResultPath
        {
            get;
            set;
        }

        /// <summary>
        /// Simulation의 결과 폴더의 위치를 설정/얻어오는 Property
        /// </summary>
		[XmlElement("UseSimResultPath")]
		public bool UseSimResultPath
		{
			get { return this.m_bUseSimResultPath; }
			set
			{
				if (this.m_bUseSimResultPath != value)
				{
					this.SetModified();
					this.m_bUseSimResultPath = value;
				}
			}
		}

        /// <summary>
        /// 설계 변수 테이블 파일과 분석결과 파일 끝에 날짜와 시간의 추가 여부를 설정/얻어오는 Property
        /// </summary>
		[XmlElement("IsAppendDateAndTime")]
		public bool UseAppendDateAndTime
		{
			get { return IsAppendDateAndTime; }
			set
			{
                if (IsAppendDateAndTime != value)
                {
                    this.SetModified();
                    IsAppendDateAndTime = value;
                }
			}
		}

        bool IsAppendDateAndTime
        {
            get;
            set;
        }

        /// <summary>
        /// 그래픽으로 나타내는 파일의 생성여부를 설정/얻어오는 Property
        /// </summary>
		[XmlElement("IsCreateGraphicFile")]
		public bool UseCreateGraphicFile
		{
			get { return IsCreateGraphicFile; }
			set
			{
                if (IsCreateGraphicFile != value)
                {
                    this.SetModified();
                    IsCreateGraphicFile = value;
                }
			}
		}

        bool IsCreateGraphicFile
        {
            get;
            set;
        }

        /// <summary>
        /// MDF 파일의 생성여부를 설정/얻어오는 Property
        /// </summary>
		[XmlElement("IsCreateModel")]
		public bool UseCreateModel
		{
			get { return IsCreateModel; }
			set
			{
                if (IsCreateModel != value)
                {
                    this.SetModified();
                    IsCreateModel = value;
                }
			}
		}

        bool IsCreateModel
        {
            get;
            set;
        }

        #region XML Only
        /// <summary>
        /// XMl 파일에 쓰기 위한 실행할 방수 정보를 배열 형태로 반환
        /// </summary>
        [XmlIgnore()]
		public int[] RunIndexs
		{
			// Run numbers come from the first design parameter that has at least one case marked
			// to run, counted from 1. Cases with RunIndex 0, 1 (not run) and 2 give {1, 3}. The
			// result is empty when no parameter has such a case.
			get
			{
                List<int> lstRunIndex = new List<int>();

                if (m_DesignParamCollection != null && m_DesignParamCollection.Count > 0)
                {
                    for (int i = 0; i < m_DesignParamCollection.Count; i++)
                    {
                        if (m_DesignParamCollection[i].Cases.Count != 0)
                        {
                            foreach (DesignParameterCase dc in m_DesignParamCollection[i].Cases)
                            {
                                if (dc.IsRun)
                                {
                                    // 1 부터
                                    lstRunIndex.Add(dc.RunIndex + 1);
                                }
                            }

                            // A parameter whose cases are all off the run does not end the search.
                            if (lstRunIndex.Count > 0)
                                break;
                        }
                    }
                }

                return lstRunIndex.ToArray();
			}
		}

        /// <summary>
        /// XML 파일에 쓰기 위한 설계 변수 리스트에 저장된 DesignParameterInfo 객체를 배열 리턴
        /// </summary>
		[XmlArray("DesignParameters")]
		[XmlArrayItem(typeof(DesignParameterInfo), ElementName = "DesignParameter")]
		public DesignParameterInfo[] DesignParameters
		{
			// The getter returns a copy of the collection, and an empty array rather than null
			// when there is nothing in it.
			get
			{
				if (m_DesignParamCollection != null && m_DesignParamCollection.Count > 0)
					return m_DesignParamCollection.ToArray();

				return new DesignParameterInfo[0];

			}
			// The object is marked modified even when the content is identical. The list is
			// cleared before the loop, so a null value throws with the list already empty.
			set
			{
				this.SetModified();

				m_DesignParamCollection.Clear();

				foreach (DesignParameterInfo info in value)
					m_DesignParamCollection.Add(info);
			}
		}

        /// <summary>
        /// XML 파일에 쓰기 위한 성능 지표 리스트에 저장된 PerformanceIndexInfo 객체를 배열 리턴
        /// </summary>
		[XmlArray("PerformanceIndexs")]
		[XmlArrayItem(typeof(PerformanceIndexInfo), ElementName = "PerformanceIndex")]
		public PerformanceIndexInfo[] PerformanceIndexs
		{
			get
			{
				if (m_PerformaceIndexCollection != null && m_PerformaceIndexCollection.Count > 0)
					return m_PerformaceIndexCollection.ToArray();

				return new PerformanceIndexInfo[0];
			}
			set
			{
				this.SetModified();

				m_PerformaceIndexCollection.Clear();

				foreach (PerformanceIndexInfo info in value)
					m_PerformaceIndexCollection.Add(info);
			}
		}
        #endregion XML Only

        /// <summary>
        /// 설계 변수 리스트에서 DW 방수의 타겟과 값의 타입을 비교하여 방수 반환
        /// </summary>
        /// <param name="target">비교하고자 하는 타겟</param>
        /// <param name="type">비교하고자 하는 타입</param>
        /// <returns>비교하여 동일한 해석 타겟과 값의 타입을 가진 방수 반환</returns>
		public DesignParameterInfo FindDP(ObjectBase target, DesignParameterInfo.ValueType type)
		{
			// Returns the first parameter with this target and value type, or null when there is
			// none.
			foreach (DesignParameterInfo dpi in m_DesignParamCollection)
				if (dpi.Target == target && dpi.TypeOfValue == type)
					return dpi;

			return null;
		}
        
        /// <summary>
        /// 성능 지표 리스트에서 파라미터로 넘어온 target 과 배열 안에 있는 성능지표를 비교하여 동일한 
        /// 해석 타겟막을 가진 성능지표를 반환
        /// </summary>
        /// <param name="target">비교하고자 하는 해석 타겟</param>
        /// <returns>동일한 해석 타겟명을 가진 성능지표가 있다면 반환</returns>
		public PerformanceIndexInfo FindPI(ObjectBase target)
		{
			// Returns the first performance index with this target, or null when there is none.
			foreach (PerformanceIndexInfo pi in m_PerformaceIndexCollection)
				if (pi.Target == target)
					return pi;

			return null;
		}

        /// <summary>
        /// 방수의 갯수를 반환
        /// </summary>
        /// <returns>현재 사용하는 방수의 갯수</returns>
		public int GetCaseCount()
		{
			// Counts the values of the first parameter used in the run, not the largest count.
			// Returns 0 when no parameter is used.
			foreach (DesignParameterInfo dpi in m_DesignParamCollection)
				if (dpi.UseRun == true)
					return dpi.Values.Length;

			return 0;
		}

        /// <summary>
        /// 성능지표결과나 대표 설계 변수의 표 경로를 리스트에 저장한 후 반환
        /// </summary>
        /// <returns>모든 성능지표결과 파일과 설계변수 테이블의 파일들의 리스트 반환</returns>
		public List<string> GetAllFiles()
		{
			List<string> ret = new List<string>();

			// Gives the full paths without duplicates, performance indexes first. Any exception
			// gives null rather than a partial list.
			try
			{

				string strFile = "";

				foreach (PerformanceIndexInfo pi in this.PerformanceIndexs)
				{
					strFile = pi.FullPath;
					if(!ret.Contains(strFile))
						ret.Add(strFile);
				}

				foreach (DesignParameterInfo dp in this.DesignParameters)
				{
					strFile = dp.FullPath;
					if (!ret.Contains(strFile))
						ret.Add(strFile);
				}

			}
			catch(Exception )
			{
				return null;
			}

			return ret;
			
		}

		protected override void OnDeserialization(object sender)
		{
			// For older documents, the stored lists replace the empty collections made by the
			// constructor. The old fields are then cleared, so the move happens only once.
			base.OnDeserialization(sender);

			if (m_lstDesignParam != null)
			{
				m_DesignParamCollection = new LinkListCollection<DesignParameterInfo, Child<DesignParameterInfo, LinkContainer.Update>,
					List<Child<DesignParameterInfo, LinkContainer.Update>>>(this, m_lstDesignParam);
				m_lstDesignParam = null;
			}

			if (m_lstPerformaceIndex != null)
			{
				m_PerformaceIndexCollection = new LinkListCollection<PerformanceIndexInfo, Child<PerformanceIndexInfo, LinkContainer.Update>,
					List<Child<PerformanceIndexInfo, LinkContainer.Update>>>(this, m_lstPerformaceIndex);
				m_lstPerformaceIndex = null;
			}
		}
	}

    /// <summary>
    /// Performance Index Information (성능지표 정보)를 제공하는 클래스
    /// </summary>
	[Serializable()]
	public class PerformanceIndexInfo : DOEInformationBase
	{
        /// <summary>
        /// PerformanceIndexInfo 의 생성자 Method
        /// </summary>
		public PerformanceIndexInfo()
		{

		}

        /// <summary>
        /// 결과 유형을 설정하고 얻어오는 Property
        /// </summary>
		[XmlElement("ResultType")]
		public ResultType TypeOfResult
		{
			get { return this.ResultType; }
			set
			{
				if (this.ResultType != value)
				{
					SetModified();
                    this.ResultType = value;
				}
			}
		}

        ResultType ResultType
        {
            get;
            set;
        }

        /// <summary>
        /// 요구되는 성능지표 결과의 최대 해석 시간을 세팅하고 얻어오는 Property
        /// </summary>
		[XmlElement("MaxTime")]
		public double MaximumTime
		{
			get { return MaxTime; }
			set
			{
				if (MaxTime != value)
				{
					SetModified();
					MaxTime = value;
				}
			}
		}

        double MaxTime
        {
            get;
            set;
        }

        /// <summary>
        /// 요구되는 성능지표 결과의 최소 해석 시간을 세팅하고 얻어오는 Property
        /// </summary>
		[XmlElement("MinTime")]
		public double MinimumTime
		{
			get { return MinTime; }
			set
			{
				if (MinTime != value)
				{
					SetModified();
					MinTime = value;
				}
			}
		}

        double MinTime
        {
            get;
            set;
        }

        /// <summary>
        /// IsDown 값을 설정하고 얻어오는 Property
        /// </summary>
		[XmlElement("IsDown")]
		public bool UseDown
		{
			get { return IsDown; }
			set
			{
				if (IsDown != value)
				{
					SetModified();
					IsDown = value;
				}
			}
		}

        bool IsDown
        {
            get;
            set;
        }

        /// <summary>
        /// 가중치를 저장하고 얻어오는 Property
        /// </summary>
		[XmlElement("WeightFactor")]
		public double Weight_Factor
		{
			get { return WeightFactor; }
			set
			{
				if (WeightFactor != value)
				{
					SetModified();
					WeightFactor = value; 
				}
			}
		}

        double WeightFactor
        {
            get;
            set;
        }

        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			// Only notices about its own target, while this is held by a DOE attribute, get
			// special handling. All other notices take the base path.
			if (objNotifier == Target && this.Container is DOESimulationAttribute)
			{
				ObjectBase obj = Target;

				// A reference is judged by the object it points to.
				if (Target is Reference)
					obj = (Target as Reference).Prototype;

				// Deletion, or a function or user subroutine result that is no longer flagged as a
				// performance index, reaches the attribute as BeDeleted, whatever reason was
				// given.
				if (arg.Reason == NotifyReason.BeDeleted || 
					(obj is Function && !(obj as Function).IsPerformanceIndex) || 
					(obj is UserSubroutine.Result && !(obj as  UserSubroutine.Result).IsPerformanceIndex))
				{
					(Container as DOESimulationAttribute).LinkRequestUpdate(objNotifier, new LinkEventArgs(NotifyReason.BeDeleted));
					// Returning here keeps the original reason from being passed on as well.
					return;
				}
			}

			base.LinkRequestUpdate(objNotifier, arg);
		}
	}
}
