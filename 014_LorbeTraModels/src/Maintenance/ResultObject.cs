/*
 * Wraps a value of type T with a method name and error name and message; all are plain settable
 * properties, unchecked.
 */
namespace LorbeTra.Models.Maintenance
{
    public class ResultObject<T>
    {
        public string MethodName
        {
            get;
            set;
        }

        public T Value
        {
            get;
            set;
        }

        public string ErrorName
        {
            get;
            set;
        }

        public string ErrorMessage
        {
            get;
            set;
        }
    }
}
