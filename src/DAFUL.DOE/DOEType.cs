/*
 * Declares two plain enumerations of named options, with no explicit underlying values.
 */
namespace IXRANEX.Managed.DAFUL.DOE
{
    
    public enum DOEType { Parameter_Study, Full_Factorial, Placket_Burman, Orthogonal_Array, User_Define };

    public enum ResultType { Average, Initial, End, Min, Max, ABS_Min, ABS_Max, RMS };
}
