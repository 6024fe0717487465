/*
 * Records one event link by module, inner and target names; EventLink resolves EventSource and
 * Target from those names on first draw, then sets isOK so the lookup is not repeated.
 */
using n_MyFileObject;
using n_MyObject;
using n_EventIns;

namespace n_EventLink
{
    public class ELNote
    {
        public string ModuleName;
        public string InnerName;
        public string TargetName;

        public bool isOK;

        public MyFileObject EventSource;
        public MyObject Target;

        public ELNote( string moduleName, string innerName, string targetName )
        {
            ModuleName = moduleName;
            InnerName = innerName;
            TargetName = targetName;

            EventSource = null;
            Target = null;
            isOK = false;
        }
    }
}
