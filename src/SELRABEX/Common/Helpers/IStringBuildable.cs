/*
 * Lets implementers append their text form to a caller-supplied StringBuilder.
 */
using System.Text;

namespace SELRABEX.Common.Helpers {
    public interface IStringBuildable {
        void ToString(StringBuilder sb);
    }
}
