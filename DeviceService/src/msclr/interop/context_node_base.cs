/*
 * Empty base type holding one static flag, _Needs_Context, initially true.
 */
namespace msclr.interop
{
    internal class context_node_base
    {
        public context_node_base()
        {
        }

        public static bool _Needs_Context = true;
    }
}
