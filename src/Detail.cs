/// <summary>
/// Imported by the journal's level page; it holds nothing that the scripts use.
/// </summary>
namespace Detail
{
}
