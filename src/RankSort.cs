/// <summary>
/// Returns the top num items of an array according to the comparer, where action(a, b) true means a
/// ranks at or above b.
/// </summary>
public class RankSort<T>
{
    public delegate bool Comparer(T t1, T t2);
    int groupCount;
    static Group[] indexs;
    private struct Group
    {
        public int startIndex;
        public int length;
        public Group(int i, int s, int l)
        {
            startIndex  = s;
            length      = l;
        }
    }
    T maxValue;
    int curIndex;
    int maxIndex;

    /// <summary>
    /// Orders groups by their first element, which holds each group's best item after the first
    /// pass.
    /// </summary>
    void Sort(Group[] arr, T[] datas, Comparer action)
    {
        Group temp;
        for (int i = 0; i < arr.Length; i++)
        {
            for (int j = i + 1; j < arr.Length; j++)
            {
                if (!action(datas[arr[i].startIndex], datas[arr[j].startIndex]))
                {
                    temp        = arr[i];
                    arr[i]      = arr[j];
                    arr[j]      = temp;
                }
            }
        }
    }

    /// <summary>
    /// Splits arr into num groups, moves each group's best item to its front, then repeatedly takes
    /// the best group head and promotes that group's next best.
    /// </summary>
    public T[] Sort(T[] arr, int num, Comparer action)
    {
        indexs = new Group[num];
        // Group size; e.g. 10 items in 3 groups gives (10 + 1) / 3 = 3, with the last group taking
        // the remaining 10 - 2*3 = 4.
        groupCount = (arr.Length + 1) / num;
        for (int i = 0; i < num; i++)
        {
            // 每组起始下标
            maxIndex    = i * groupCount;
            maxValue    = arr[maxIndex];
            int l       = groupCount;

            if (i == num - 1)
            {
                // The last group absorbs any remainder so every element belongs to a group.
                l = arr.Length - (num - 1) * groupCount;
            }

            for (int j = 0; j < l; j++)
            {
                // 当前下标
                curIndex = i * groupCount + j;
                // 查找组内最大值
                if (!action(maxValue, arr[curIndex]))
                {
                    maxIndex    = curIndex;
                    maxValue    = arr[curIndex];
                }
            }
            //交换数据
            T temp          = arr[maxIndex];
            arr[maxIndex]   = arr[i * groupCount];
            arr[i * groupCount] = temp;
            indexs[i].startIndex    = i * groupCount;
            indexs[i].length        = l;
        }

        Sort(indexs, arr, action);
        Group group;
        for (int i = 0; i < num - 1; i++)
        {
            if (indexs[i].length > 1)
            {
                maxIndex    = indexs[i].startIndex + 1;
                maxValue    = arr[indexs[i].startIndex + 1]; //组内最大
                for (int j = 1; j < indexs[i].length; j++)
                {
                    curIndex = indexs[i].startIndex + j;
                    if (!action(maxValue, arr[curIndex]))
                    {
                        maxIndex    = curIndex;
                        maxValue    = arr[curIndex];
                    }
                }

                curIndex = indexs[i].startIndex + 1;
                T temp = arr[maxIndex];               //交换数据
                arr[maxIndex] = arr[curIndex];
                arr[curIndex] = temp;

                // The rest of the group, starting at its new best item, is reinserted among the
                // later groups in ranked order.
                group = new Group(curIndex, curIndex, indexs[i].length - 1);
                for (int j = num - 1; j >= i; j--)
                {
                    if (!action(arr[indexs[j].startIndex], arr[group.startIndex]))
                    {
                        if (j + 1 != num)
                        {
                            indexs[j + 1] = indexs[j];
                        } 
                    }
                    else
                    {
                        if(j + 1 == num)
                        {
                            break;
                        }
                        indexs[j + 1] = group;
                        break;
                    }
                }
            }
        }
        
        // One result per group slot, read from the group heads after ranking.
        T[] ret = new T[num];
        for (int i = 0; i < num; i++)
        {
            ret[i] = arr[indexs[i].startIndex];
        }
        return ret;
    }

}
