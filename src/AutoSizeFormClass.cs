/*
 * Scales a form's nested controls in proportion when the form is resized. A single flat list
 * records control rectangles in depth-first order, with the form itself at index 0.
 * ControlAutoSize then walks the controls in that same order, using CtrlNo as the index into the
 * list, and multiplies each recorded rectangle by the ratio of the form's current size to its
 * recorded size. The control tree must keep the same shape between recording and scaling, or
 * entries are applied to the wrong controls.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace OCR
{
    public class AutoSizeFormClass
    {
        //定义一个结构：
        public struct ControlRect
        {
            public int Left;//定义该结构的Left属性，用于存储控件初始位置
            public int Top;//定义该结构的Top属性，用于存储控件初始位置
            public int Width;//定义该结构的Width属性，用于存储控件初始大小
            public int Height; //定义该结构的Height属性，用于存储控件初始大小
        }

        //定义一个列表，这个列表用来存储整个窗体中所有控件初始的大小与位置。列表内部存储的是上面定义的结构：
        public List<ControlRect> OldCtrl = new List<ControlRect>();

        //定义一个方法，用来把当前窗体中的所有控件的位置和大小存储到上面定义的列表中：
        public void ControlInitializeSize(Control mForm)
        {
            ControlRect cR;//声明一个结构变量，用于存储控件的size信息
            cR.Left = mForm.Left;
            cR.Top = mForm.Top;
            cR.Width = mForm.Width;
            cR.Height = mForm.Height;
            OldCtrl.Add(cR);//把当前窗体的size信息加入集合（这里把窗体信息加入集合的目的是因为，放大窗体时，控件的位置和大小都按比例进行设置。此时就需要获取窗体变化后的相关大小，进而更改其中的每一个控件大小）
            AddControl(mForm);//存储窗体内部控件的信息
        }

        /// <summary>
        /// Index into OldCtrl for the next control to scale; 0 means ControlAutoSize has not yet
        /// taken its snapshot, and after a scaling pass it holds one past the last entry used.
        /// </summary>
        int CtrlNo = 0;

        //自适应：
        public void ControlAutoSize(Control mForm)
        {
            // Only the first call records, storing the form's preferred size at origin 0,0 as
            // entry 0 and then its children; later calls skip this because CtrlNo is set to 1 or
            // more below.
            if (CtrlNo == 0)
            {
                ControlRect cR;
                cR.Left = 0;
                cR.Top = 0;
                cR.Width = mForm.PreferredSize.Width;
                cR.Height = mForm.PreferredSize.Height;
                OldCtrl.Add(cR);
                AddControl(mForm);
            }


            // Scales always come from the recorded size, not the previous one: a recorded width of
            // 800 and a current width of 1200 give wScale 1.5, so a child recorded at Left 100
            // becomes 150 no matter how many resizes came before.
            float wScale = (float) mForm.Width / OldCtrl[0].Width;//计算当前窗体宽度除以窗体原宽，得到窗体变大的倍数；（OldCtrl[0]用于存储窗体自身信息）
            float hScale = (float) mForm.Height / OldCtrl[0].Height;//计算当前窗体高度除以窗体原高，得到窗体变大的倍数；
            // Reset before every pass, because AutoScaleControl advances CtrlNo once per control
            // and would otherwise index past the end of the list.
            CtrlNo = 1; //别修改这个值！
            AutoScaleControl(mForm, wScale, hScale);//通过指定wScal和hScale来变化窗体，最后的出的值是呈指数型增长的，等比例缩放窗口时，发现越放越大  
        }
        //因此下面引入一个Ctr1No作为计数器，作用是搜索OldCtrl[]这个数组时，跳过那个代表窗口自身大小的条目；也就是说，搜索条目时，我们是从索引值1开始搜索。而这也要求我们，在调用这个函数之前，需要把原始窗体大小的数据先放到OldCtrl[0]的位置上
    
        //为了把窗体中的所有控件都添加到OldCtrl中，我们通过遍历的方式，递归调用的方式添加这些控件；
        private void AddControl(Control Ctrl)
        {
            // Records each parent before its descendants (pre-order), which is exactly the order
            // in which AutoScaleControl reads the entries back.
            foreach (Control c in Ctrl.Controls)//遍历所有控件。并依次作如下操作：
            {
                ControlRect objCtrl;
                objCtrl.Left = c.Left;
                objCtrl.Top = c.Top;
                objCtrl.Width = c.Width;
                objCtrl.Height = c.Height;
                OldCtrl.Add(objCtrl);
                if (c.Controls.Count > 0)//当前控件容器大于0，说明此时控件是一个容器类控件
                {
                    AddControl(c);//递归调用
                }
              
            }
        }

        //增加一个AutoScaleControl方法，用于在窗体变大或者变小的时候，自动修改相关属性
        private void AutoScaleControl(Control Ctrl, float wScale, float hScale)
        {
            int ctrLeft0, ctrTop0, ctrWidth0, ctrHeight0; //存储控件初始位置，初始大小
            foreach (Control c in Ctrl.Controls)//遍历当前窗体的所有控件
            {
                ctrLeft0 = OldCtrl[CtrlNo].Left; //获取控件的Left属性的原始值 
                ctrTop0 = OldCtrl[CtrlNo].Top; //获取控件的Top属性的原始值 
                ctrWidth0 = OldCtrl[CtrlNo].Width; //获取控件的Width属性的原始值 
                ctrHeight0 = OldCtrl[CtrlNo].Height; //获取控件的Height属性的原始值 
                // The int casts truncate toward zero: a recorded Width of 75 at scale 1.5 gives
                // 112.
                c.Left = (int) (ctrLeft0 * wScale); //根据wScale修改控件属性，实现自适应
                c.Top = (int) (ctrTop0 * hScale);
                c.Width = (int) (ctrWidth0 * wScale);
                c.Height = (int) (ctrHeight0 * hScale);
                // Advanced before recursing so that a container's children read the entries that
                // directly follow the container's own entry.
                CtrlNo = CtrlNo + 1; //对象名称序号加1
                if (c.Controls.Count > 0) //如果当前控件是容器类型的控件，则递归调用AutoScaleControl函数：
                {
                    AutoScaleControl(c, wScale, hScale);
                }

                // Tests the container being walked, not the child c, so for a DataGridView parent
                // this block runs once for each of its child controls.
                if (Ctrl is System.Windows.Forms.DataGridView)
                {
                    System.Windows.Forms.DataGridView dgv = Ctrl as System.Windows.Forms.DataGridView;
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    int width = 0;
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        //根据单元格宽度自动调整
                        dgv.AutoResizeColumn(i, DataGridViewAutoSizeColumnMode.AllCells);
                        width += dgv.Columns[i].Width;
                    }

                    // Compares the summed content width of all columns with the grid's own width:
                    // if the content at least fills the grid, columns use DisplayedCells sizing;
                    // otherwise Fill stretches them across the spare width.
                    if (width >= Ctrl.Size.Width)
                    {
                        //若 dataGridview 的总长度大于整个窗体的总长度，则填充模式设置为DisplayedCells
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
                    }
                    else
                    {
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                    }
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                }
            }
        }
    }
}
