// A plain stand-in for Grasshopper, which no registry serves here: only what the plug-in and its example call,
// and what a host needs to drive a component: Solve hands it its inputs and keeps its outputs and runtime messages.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Only item access here; Grasshopper's enum also has list and tree access.
    /// </summary>
    public enum GH_ParamAccess
    {
        item
    }

    /// <summary>
    /// Grasshopper also has Remark and Warning levels, which this stub lacks.
    /// </summary>
    public enum GH_RuntimeMessageLevel
    {
        Blank,
        Error
    }

    public class GH_Param
    {
        public GH_Param(string nickname, object defaultValue)
        {
            NickName = nickname;
            DefaultValue = defaultValue;
        }

        public string NickName { get; }
        public object DefaultValue { get; }
    }

    public class GH_InputParamManager
    {
        private readonly List<GH_Param> parameters;

        public GH_InputParamManager(List<GH_Param> parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// The name, description and access are ignored here and nothing is returned, whereas
        /// Grasshopper returns the new parameter's index.
        /// </summary>
        public void AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double defaultValue)
        {
            parameters.Add(new GH_Param(nickname, defaultValue));
        }
    }

    public class GH_OutputParamManager
    {
        private readonly List<GH_Param> parameters;

        public GH_OutputParamManager(List<GH_Param> parameters)
        {
            this.parameters = parameters;
        }

        public void AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access)
        {
            parameters.Add(new GH_Param(nickname, null));
        }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool SetData(int index, object data);
    }

    public abstract class GH_Component
    {
        private readonly List<(GH_RuntimeMessageLevel Level, string Text)> runtimeMessages = new List<(GH_RuntimeMessageLevel Level, string Text)>();
        private object[] outputData;

        /// <summary>
        /// The name and description are dropped here, whereas Grasshopper keeps them as the
        /// component's Name and Description.
        /// </summary>
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            NickName = nickname;
            Category = category;
            SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager(Inputs));
            RegisterOutputParams(new GH_OutputParamManager(Outputs));
            ExpireSolution(false);
        }

        public string NickName { get; }
        public string Category { get; }
        public string SubCategory { get; }
        public List<GH_Param> Inputs { get; } = new List<GH_Param>();
        public List<GH_Param> Outputs { get; } = new List<GH_Param>();
        public IReadOnlyList<(GH_RuntimeMessageLevel Level, string Text)> RuntimeMessages => runtimeMessages;
        public IReadOnlyList<object> OutputData => outputData;

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual Bitmap Icon => null;
        public abstract Guid ComponentGuid { get; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            runtimeMessages.Add((level, text));
        }

        // There is no document here to schedule a new solution: expiring drops the last solution's outputs.
        public void ExpireSolution(bool recompute)
        {
            outputData = new object[Outputs.Count];
        }

        // Solves once with the given inputs, in order; an input not given takes its registered default.
        public void Solve(params object[] inputs)
        {
            runtimeMessages.Clear();
            ExpireSolution(false);
            var data = new object[Inputs.Count];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = i < inputs.Length ? inputs[i] : Inputs[i].DefaultValue;
            }
            SolveInstance(new DataAccess(data, outputData));
        }

        private class DataAccess : IGH_DataAccess
        {
            private readonly object[] inputs;
            private readonly object[] outputs;

            public DataAccess(object[] inputs, object[] outputs)
            {
                this.inputs = inputs;
                this.outputs = outputs;
            }

            public bool GetData<T>(int index, ref T destination)
            {
                // This stub only succeeds when the stored value already is a T, whereas
                // Grasshopper also converts compatible data, such as an integer into a double.
                if (!(inputs[index] is T value))
                {
                    return false;
                }
                destination = value;
                return true;
            }

            public bool SetData(int index, object data)
            {
                outputs[index] = data;
                return true;
            }
        }
    }

    public abstract class GH_AssemblyInfo
    {
        public abstract string Name { get; }
        public abstract Bitmap Icon { get; }
        public abstract string Description { get; }
        public abstract Guid Id { get; }
        public abstract string AuthorName { get; }
        public abstract string AuthorContact { get; }
    }
}
