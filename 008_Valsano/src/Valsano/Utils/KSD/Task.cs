/*
 * A node of the task tree that KSDFile loads and saves, holding a parent link, a type, a fixed set
 * of cell values and an ordered child list. String fields start empty and nullable numbers start
 * null, and null means a blank cell when the node is written. IsEmpty starts true, which marks a
 * placeholder that saving skips. The Add overloads that build a new child mark it false, while
 * Add(Task) keeps the child's own flag. Children can only be appended, and enumeration walks them
 * by index.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Utils.KSD
{
    public class Task
    {
        private Task _parent;
        private TaskTypes _type = TaskTypes.None;


        private string _name = "";
        private string _name2 = "";
        private string _tradeName = "";
        private int? _element = null;
        private string _unit = "";
        private double? _quantity = null;
        private double? _unitPrice = null;
        private double? _anAmount = null;
        private string _note1 = "";
        private string _note2 = "";
        private double? _quantityOfDay = null;
        private double? _span = null;
        /// <summary>
        /// True for placeholders; KSDFile writes no row for a task while this stays set.
        /// </summary>
        private bool _isEmpty = true;
        /// <summary>
        /// Children in insertion order, which is also the order they are saved in.
        /// </summary>
        private List<Task> _tasks = new List<Task>();

        public Task(Task parent, TaskTypes type)
        {
            this._parent = parent;
            this._type = type;
        }

        public Task Parent
        {
            get
            {
                return _parent;
            }
        }

        public TaskTypes Type
        {
            get
            {
                return _type;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Name2
        {
            get
            {
                return _name2;
            }
            set
            {
                _name2 = value;
            }
        }

        public string TradeName
        {
            get
            {
                return _tradeName;
            }
            set
            {
                _tradeName = value;
            }
        }

        public int? Element
        {
            get
            {
                return _element;
            }
            set
            {
                _element = value;
            }
        }

        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }

        public double? Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                _quantity = value;
            }
        }

        public double? UnitPrice
        {
            get
            {
                return _unitPrice;
            }
            set
            {
                _unitPrice = value;
            }
        }

        public double? AnAmount
        {
            get
            {
                return _anAmount;
            }
            set
            {
                _anAmount = value;
            }
        }

        public string Note_1
        {
            get
            {
                return _note1;
            }
            set
            {
                _note1 = value;
            }
        }

        public string Note_2
        {
            get
            {
                return _note2;
            }
            set
            {
                _note2 = value;
            }
        }

        public double? QuantityOfDay
        {
            get
            {
                return _quantityOfDay;
            }
            set
            {
                _quantityOfDay = value;
            }
        }
        public double? Span
        {
            get
            {
                return _span;
            }
            set
            {
                _span = value;
            }
        }
        public bool IsEmpty
        {
            get
            {
                return _isEmpty;
            }
            set
            {
                _isEmpty = value;
            }
        }


        /// <summary>
        /// Attaches an existing task and overwrites its parent link; the task is not removed from
        /// any child list it was already in.
        /// </summary>
        public void Add(Task task)
        {
            task._parent = this;
            _tasks.Add(task);
        }

        public Task Add()
        {
            // The child's type is the next enum value after this one's; for example, a parent of
            // value 2 produces a child of value 3.
            Task t = new Task(this, Type + 1);
            t._isEmpty = false;
            _tasks.Add(t);
            return t;
        }
        public Task Add(TaskTypes type)
        {
            Task t = new Task(this, type);
            t._isEmpty = false;
            _tasks.Add(t);
            return t;
        }

        public int Count
        {
            get
            {
                return _tasks.Count;
            }
        }
        public Task this[int index]
        {
            get
            {
                return _tasks[index];
            }
        }

        /// <summary>
        /// Reads Count on every step, so children appended during the walk are also visited.
        /// </summary>
        public IEnumerator<Task> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// Copies every value and the parent link but gives the copy an empty child list, and the
        /// copy is not added to the parent's children.
        /// </summary>
        public Task CloneExceptChildren()
        {
            Task t = new Task(_parent, _type);
            t._name = _name;
            t._name2 = _name2;
            t._tradeName = _tradeName;
            t._element = _element;
            t._unit = _unit;
            t._quantity = _quantity;
            t._unitPrice = _unitPrice;
            t._anAmount = _anAmount;
            t._note1 = _note1;
            t._note2 = _note2;
            t._quantityOfDay = _quantityOfDay;
            t._span = _span;
            t._isEmpty = _isEmpty;

            return t;
        }


    }
}
