/*
 * Callbacks through which a page receives ClassMsg replies for select, insert, edit, delete and
 * repeat checks.
 */
using DataModule;

namespace midaVo
{
    public interface InterNetMessage
    {
        void ReivceSelect(ClassMsg cmRecv);

        void ReivceInsert(ClassMsg cmRecv);

        void ReivceEdit(ClassMsg cmRecv);

        void ReivceDelete(ClassMsg cmRecv);

        void ReivceCheckRepeat(ClassMsg cmRecv);
    }
}
