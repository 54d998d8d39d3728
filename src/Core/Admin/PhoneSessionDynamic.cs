/*
 * Base for admin replies. GetSession yields PhoneSessionResultDto.Empty unless overridden, and
 * dynamic calls succeed only for Process, which does nothing and returns null.
 */
namespace Core.Admin {
    using System.Dynamic;

    public abstract class PhoneSessionDynamic : DynamicObject {        
        public virtual PhoneSessionResultDto GetSession() {
            return PhoneSessionResultDto.Empty;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result) {
            result = null;

            if (binder.Name == "Process") {
                return true;
            }

            return false;
        }
    }
}
