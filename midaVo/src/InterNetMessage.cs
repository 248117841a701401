/*
 * Declares five callbacks that each take one DataModule.ClassMsg; the pages below implement all
 * five but act only in ReivceSelect.
 */
namespace midaVo
{
    public interface InterNetMessage
    {
        void ReivceSelect(DataModule.ClassMsg cmRecv);

        void ReivceInsert(DataModule.ClassMsg cmRecv);

        void ReivceEdit(DataModule.ClassMsg cmRecv);

        void ReivceDelete(DataModule.ClassMsg cmRecv);

        void ReivceCheckRepeat(DataModule.ClassMsg cmRecv);
    }
}
