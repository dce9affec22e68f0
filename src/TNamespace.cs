// The maker's library namespaces: some files import them, while everything they use sits in the global namespace.
namespace TNamespace
{
}

namespace TNamespace.Extensions
{
}

namespace Utils
{
}
